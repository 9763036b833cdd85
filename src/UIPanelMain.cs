/*
 * Main panel whose Init records it in the static Instance. Its buttons forward to the level and
 * energy controllers through GameManager, and Show_InfinityHp reveals the InfinityHp object.
 */
using UnityEngine;

public class UIPanelMain : UIBase
{
    public static UIPanelMain Instance { get; private set; }
    public GameObject objCheat;
    public GameObject objInfinityHp;

    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public void NextLevel()
    {
        (GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController).NextLevel();
    }

    public void Click_AdBtn_AddHp()
    {
        (GameManager.Instance.GetController(ControllerType.Energy) as EnergyController).WatchAdForEnergy();
    }

    public void Show_InfinityHp()
    {
        objInfinityHp.SetActive(true);
    }
}
