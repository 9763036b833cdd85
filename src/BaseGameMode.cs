/*
 * Base for level modes. Start calls OnInit, which fetches the level and game controllers only when
 * a GameManager exists. Subclasses call FinishInit to reach OnStart. EndGame stores the result and
 * runs OnEndGame by name through Invoke after the delay, and only a win opens the share panel.
 */
using UnityEngine;

public class BaseGameMode : MonoBehaviour
{
    protected GameLevelController levelController;
    protected GameController gameController;
    private bool isWin;

    private void Start()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {
        if (GameManager.Instance)
        {
            levelController = GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController;
            gameController = GameManager.Instance.GetController(ControllerType.Game) as GameController;
        }
    }

    protected void FinishInit()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    public virtual void Restart()
    {
    }

    public virtual void EndGame(bool isWin, float delay = 1f)
    {
        this.isWin = isWin;
        Invoke("OnEndGame", delay);
    }

    private void OnEndGame()
    {
        if (isWin)
        {
            (UIManager.GetInstance().GetUI("UIPanelShare") as UIPanelShare).OpenShare();
        }
    }
}
