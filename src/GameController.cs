/*
 * Game controller whose only work is FinishLevel.
 */
using System.Collections.Generic;

public class GameController : IController
{
    public ControllerType GetControllerType()
    {
        return ControllerType.Game;
    }

    public void Init()
    {
    }

    public void OnUpdate()
    {
    }

    /// <summary>
    /// Saves the id that follows the current level in LevelInfos and wraps after the last. With ids
    /// 1, 2, 3 and current 3, the index is 2 and (2 + 1) % 3 gives 0, so id 1. An id not in the
    /// list gives index -1, which also yields the first level.
    /// </summary>
    public void FinishLevel()
    {
        PlayerData playerData = (GameManager.Instance.GetController(ControllerType.Player) as PlayerController).PlayerData;
        int currentId = (GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController).currentId;
        List<LevelInfo> levels = ResDataManager.Instance.LevelInfos;
        int index = levels.FindIndex(l => l.Id == currentId);
        playerData.levelId = levels[(index + 1) % levels.Count].Id;
        playerData.SaveData();
    }
}
