/*
 * Lazy singleton that loads the skin and level lists from JSON on the first access to Instance.
 * Entries are looked up by id with List.Find, so GetLevelInfo gives null for an id missing from
 * Config/LevelInfo.
 */
using System.Collections.Generic;

public class ResDataManager
{
    private static ResDataManager instance;
    public List<SkinInfo> SkinInfos { get; private set; }
    public List<LevelInfo> LevelInfos { get; private set; }

    public static ResDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResDataManager();
                instance.SkinInfos = Config.LoadJson<List<SkinInfo>>("Config/SkinInfo");
                instance.LevelInfos = Config.LoadJson<List<LevelInfo>>("Config/LevelInfo");
            }
            return instance;
        }
    }

    public SkinInfo GetSkinInfo(int id)
    {
        return SkinInfos.Find(s => s.Id == id);
    }

    public LevelInfo GetLevelInfo(int id)
    {
        return LevelInfos.Find(l => l.Id == id);
    }
}
