/*
 * Writes a localized format string into a TextMesh and fills its placeholders from an argument
 * array that Show replaces and ShowWithKey pairs with a new key.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class TextmeshLocalize : Localize
{
    public TextMesh text;
    private string[] values = new string[5] { "", "", "", "", "" };
    //=====================================
    // Start is called before the first frame update
    void Start()
    {
        OnLocalize();
    }

    protected override void OnLocalize()
    {

        if (text == null)
        {
            text = GetComponent<TextMesh>();
        }
        if (string.IsNullOrEmpty(localizeVale))
        {
            localizeVale = Config.GetLanguague(key);
        }

        text.text = string.Format(localizeVale, values);
        base.OnLocalize();
    }

    /// <summary>
    /// 多参数替换.
    /// </summary>
    public void Show(params string[] _num)
    {
        values = _num;
        LoadValue();
        OnLocalize();
    }

    /// <summary>
    /// 修改key.
    /// </summary>
    public void ShowWithKey(string _key, params string[] _num)
    {
        // KeyChange sets the key and loads its value; Show loads again and redraws, so the new
        // text appears at once.
        KeyChange(_key);
        Show(_num);
    }


}
