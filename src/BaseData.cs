/// <summary>
/// A saved record: SaveData queues it for the next flush of PlayerprefsDataService.
/// </summary>
public class BaseData
{
    private bool isModify;

    public bool IsModify
    {
        get { return isModify; }
    }

    public void SaveData()
    {
        PlayerprefsDataService.AutoUpdateData(this);
        isModify = true;
    }

    public void Saved()
    {
        isModify = false;
    }
}
