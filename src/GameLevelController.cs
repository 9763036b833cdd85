/*
 * Holds the current level id, copied from PlayerData at Init. LoadLevel shows the scene-loading
 * panel, starts the Addressables load of the current level's SceneName, hands the handle to the
 * panel, and ends the panel's loading on completion. NextLevel re-reads levelId, so
 * GameController.FinishLevel must have saved the new id first.
 */
using UnityEngine.AddressableAssets;

public class GameLevelController : IController
{
    private PlayerData playerData;
    public int currentId { get; private set; }

    public LevelInfo CurrentLevelInfo
    {
        get { return ResDataManager.Instance.GetLevelInfo(currentId); }
    }

    public ControllerType GetControllerType()
    {
        return ControllerType.GameLevel;
    }

    public void Init()
    {
        playerData = (GameManager.Instance.GetController(ControllerType.Player) as PlayerController).PlayerData;
        currentId = playerData.levelId;
    }

    public void OnUpdate()
    {
    }

    public void LoadLevel()
    {
        UIPanelSceneLoading loading = UIManager.GetInstance().ShowUI("UIPanelSceneLoading", null) as UIPanelSceneLoading;
        var handle = Addressables.LoadSceneAsync(CurrentLevelInfo.SceneName);
        loading.StartLoading(handle);
        handle.Completed += (h) => loading.EndLoading();
    }

    public void NextLevel()
    {
        currentId = playerData.levelId;
        LoadLevel();
    }
}
