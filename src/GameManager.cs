/*
 * Singleton kept across scenes. Start creates the controllers in a fixed order, shows the loading,
 * main and cheat panels, and loads the saved level. Update drives every controller's OnUpdate and
 * the periodic prefs flush. Pausing and quitting save everything unless NeedClear is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Boot object: creates the controllers, shows the first panels and loads the saved level.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    public static bool NeedClear;
    public bool NoAd;
    private List<IController> controllers = new List<IController>();

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        Debug.Log("HpSystemSwitch: " + Config.BMSConfig.HpSystemSwitch);
        UIManager.GetInstance().ShowUI("UIPanelLoading", null);
        // The order matters: PlayerController comes first because GameLevelController.Init reads
        // its PlayerData. SetPercent gets 100 / 4 = 25 on each of the four passes.
        IController[] list = { new PlayerController(), new EnergyController(), new GameLevelController(), new GameController() };
        foreach (IController controller in list)
        {
            controllers.Add(controller);
            controller.Init();
            UIPanelLoading.Instance.SetPercent(100f / list.Length);
        }
        UIManager.GetInstance().ShowUI("UIPanelMain", null);
        UIManager.GetInstance().ShowUI("UIPanelCheat", null);
        (GetController(ControllerType.GameLevel) as GameLevelController).LoadLevel();
    }

    public IController GetController(ControllerType type)
    {
        return controllers.Find(c => c.GetControllerType() == type);
    }

    /// <summary>
    /// Counts the pointer as over UI only when the current input module is a MyInputModule with a
    /// non-null currentPointGameObject.
    /// </summary>
    public static bool IsPointOnUI()
    {
        MyInputModule module = EventSystem.current ? EventSystem.current.currentInputModule as MyInputModule : null;
        return module != null && module.currentPointGameObject != null;
    }

    private void Update()
    {
        foreach (IController controller in controllers)
        {
            controller.OnUpdate();
        }
        // While NeedClear is set, neither the timed flush nor SaveAll writes data.
        if (!NeedClear)
        {
            PlayerprefsDataService.Update(Time.deltaTime);
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveAll();
        }
    }

    private void OnApplicationQuit()
    {
        SaveAll();
    }

    private void SaveAll()
    {
        if (NeedClear)
        {
            return;
        }
        (GetController(ControllerType.Energy) as EnergyController).SaveEnergyTime();
        PlayerprefsDataService.UpdateAll();
        PlayerprefsDataService.SaveDatas();
    }
}
