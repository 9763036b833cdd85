/*
 * Reads JSON text assets from Resources with LitJson and caches two of them in static fields on
 * first use: BMSConfig and the Language string table. GetLanguague returns the key itself when the
 * table has no entry, so an unknown "goal" comes back as "goal".
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class BMSConfig
{
    public int HpSystemSwitch;
    public int WatchAdGetHpNums;
    public int FullAdRefreshCD;
}

public class Config
{
    private static BMSConfig bmsConfig;
    private static Dictionary<string, string> language;

    public static BMSConfig BMSConfig
    {
        get
        {
            if (bmsConfig == null)
            {
                bmsConfig = LoadJson<BMSConfig>("Config/BMSConfig");
            }
            return bmsConfig;
        }
    }

    public static string GetLanguague(string key)
    {
        if (language == null)
        {
            language = LoadJson<Dictionary<string, string>>("Config/Language");
        }
        string value;
        return language.TryGetValue(key, out value) ? value : key;
    }

    public static T LoadJson<T>(string path)
    {
        return JsonMapper.ToObject<T>(Resources.Load<TextAsset>(path).text);
    }
}
