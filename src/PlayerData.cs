/// <summary>
/// Saved player record keyed by Id (1 by default). Each changing method sets its field and calls
/// SaveData to queue the record for the next flush. Energy starts at EnergyMax, which is 20, and
/// the timestamps are Unix seconds from Utils.GetTimeStamp.
/// </summary>
public class PlayerData : BaseData
{
    public static int EnergyMax
    {
        get { return 20; }
    }

    [PrimaryKey]
    public int Id { get; set; } = 1;
    public int curEnergy = EnergyMax;
    public long lastEnergyTime;
    public long lastLimitlessEnergyTime;
    public int adCountForLimitess;
    public bool OpenSound = true;
    public bool OpenShake = true;
    public int levelId = 1;

    public void SaveEnergyTime()
    {
        lastEnergyTime = Utils.GetTimeStamp();
        SaveData();
    }

    public void LimitlessEnergy()
    {
        lastLimitlessEnergyTime = Utils.GetTimeStamp();
        adCountForLimitess = 0;
        SaveData();
    }

    public void WathAdForLimitlessEnergy()
    {
        adCountForLimitess++;
        SaveData();
    }

    public void ChangeSound(bool open)
    {
        OpenSound = open;
        SaveData();
    }

    public void ChangeVibrate(bool open)
    {
        OpenShake = open;
        SaveData();
    }
}
