/// <summary>
/// Builds the player's PlayerData at Init. A fresh object with Id 1 supplies the key "PlayerData1";
/// if PlayerprefsDataService has that record it is loaded, otherwise the fresh object is inserted.
/// </summary>
public class PlayerController : IController
{
    public PlayerData PlayerData { get; private set; }

    public ControllerType GetControllerType()
    {
        return ControllerType.Player;
    }

    public void Init()
    {
        PlayerData = new PlayerData();
        string id = PlayerData.Id.ToString();
        if (PlayerprefsDataService.IsDataExit(typeof(PlayerData).Name + id))
        {
            PlayerData = PlayerprefsDataService.GetData(PlayerData, id);
        }
        else
        {
            PlayerprefsDataService.InsertData(PlayerData);
        }
    }

    public void OnUpdate()
    {
    }
}
