/// <summary>
/// One entry of Config/LevelInfo: a level id and the scene key passed to
/// Addressables.LoadSceneAsync.
/// </summary>
public class LevelInfo
{
    public int Id;
    public string SceneName;
}
