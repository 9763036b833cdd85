using UnityEngine;

/// <summary>
/// Localize base component. Doesn't actually localize anything by itself.
/// </summary>

public class Localize : MonoBehaviour
{
    public string key;
    protected string localizeVale;
    //===================================================
    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDestroy()
    {
    }

    protected void LanguageChange()
    {
        LoadValue();
        OnLocalize();
    }
    protected void KeyChange(string _key)
    {
        key = _key;
        LoadValue();
    }

    protected void LoadValue()
    {
        localizeVale = Config.GetLanguague(key);
    }

    protected virtual void OnLocalize()
    {
    }
}
