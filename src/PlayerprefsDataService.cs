/*
 * Stores objects as JSON strings in PlayerPrefs under keys made of the runtime class name followed
 * by a value. Insert, update and remove build that key by reflection from the property marked with
 * PrimaryKeyAttribute, while the GetData overloads take the key or its suffix directly. BaseData
 * objects queued through AutoUpdateData are written in batches, either through UpdateAll or at
 * most about once per second when Update receives frame time; SaveDatas flushes PlayerPrefs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LitJson;
public class PlayerprefsDataService
{
    /// <summary>
    /// <para>是否存在</para>
    /// <para>_key 安装数据时，使用：类名+使用的主键字段的值</para>
    /// </summary>
    public static bool IsDataExit(string _key)
    {
        return PlayerPrefs.HasKey(_key);
    }

    /// <summary>
    /// 删除数据
    /// </summary>
    /// <param name="_key">要删除的的key</param>
    public static void DeleteData(string _key)
    {
        PlayerPrefs.DeleteKey(_key);
    }


    /// <summary>
    /// 获取单独一条数据
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="_t">T.</param>
    /// <param name="_primaryKeyValue">Primary key value. 类名+主键值</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetData<T>(T _t, string _primaryKeyValue)
    {
        // The runtime type is used rather than T, so a Skin instance with suffix 3 reads key
        // Skin3.
        string _key = _t.GetType().Name + _primaryKeyValue;
        string _json = PlayerPrefs.GetString(_key);
        return JsonMapper.ToObject<T>(_json);
    }


    /// <summary>
    /// 获取单独一条数据
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="key">Stored key.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetData<T>(string key)
    {
        string _json = PlayerPrefs.GetString(key);
        return JsonMapper.ToObject<T>(_json);
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public static void SaveDatas()
    {
        PlayerPrefs.Save();
    }

    public static void InsertData<T>(T _t)
    {
        string _key = GetTablekey<T>(_t);
        PlayerPrefs.SetString(_key, JsonMapper.ToJson(_t));
    }

    public static void UpdateData<T>(T _t)
    {
        string _key = GetTablekey<T>(_t);
        PlayerPrefs.SetString(_key, JsonMapper.ToJson(_t));
    }

    static List<BaseData> Datas = new List<BaseData>();

    public static void AutoUpdateData(BaseData data)
    {
        // An object is queued only when IsModify is false; flagged objects are skipped.
        if (!data.IsModify)
        {
            Datas.Add(data);
        }
    }

    public static void UpdateAll()
    {
        UpdateDataList();
    }

    static float timer = 0;
    public static void Update(float _delay)
    {
        timer += _delay;
        if (timer > 1f)
        {
            // Subtracting one second instead of zeroing keeps the leftover time, so 0.6 plus 0.6
            // gives 1.2, which triggers a flush and leaves 0.2.
            timer--;
            UpdateDataList();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    static void UpdateDataList()
    {
        // The loop walks backward so RemoveAt does not shift entries that have not been visited
        // yet; each entry is written, told it was saved, then removed.
        for (int i = Datas.Count - 1; i >= 0; i--)
        {
            // Each entry's runtime type names the key, not BaseData.
            UpdateData<BaseData>(Datas[i]);
            Datas[i].Saved();
            Datas.RemoveAt(i);
        }
    }

    /// <summary>
    /// 删除数据
    /// </summary>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void RemoveData<T>(T _t)
    {
        string _key = GetTablekey<T>(_t);
        PlayerPrefs.DeleteKey(_key);
    }

    /// <summary>
    /// <para>获取表数据key</para>
    /// <para>类名+主键字段上的值</para>
    /// </summary>
    /// <returns>The tablekey.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    static string GetTablekey<T>(T _t)
    {
        System.Type _type = _t.GetType();
        PropertyInfo[] _propertyInfoArray = _type.GetProperties();
        if (_propertyInfoArray != null && _propertyInfoArray.Length > 0)
        {
            for (int i = 0; i < _propertyInfoArray.Length; i++)
            {
                if (_propertyInfoArray[i].GetCustomAttribute(typeof(PrimaryKeyAttribute), false) != null)
                {
                    // The first marked property wins, and its value's ToString follows the type
                    // name, so a Skin with value 5 gives Skin5.
                    return _type.Name + _propertyInfoArray[i].GetValue(_t).ToString();
                }
            }
            Debug.LogError(_type.Name + "-No PrimaryKey in Class");
        }
        // Null is returned when the type has no public properties or none of them is marked.
        return null;
    }
}
