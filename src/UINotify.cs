/*
 * Shows a text notice on a background sized to an estimate of the text width, floats it upward for
 * two seconds, then has the UI manager destroy it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class UINotify : UIBase
{
    public Text NotifyText;
    public RectTransform rectMove;
    public RectTransform bg;
    private int bgWidth { get { return Screen.width - 30; } }

    public void OnOpen(string text)
    {
        NotifyText.text = text;
        int width = GetbgWidth(text);
        // Integer division counts the rows. With a 1050 limit, an estimate of 2000 gives
        // 2000/1050+1 = 2 rows, which makes the background 200 high.
        int yAdd = (width / bgWidth + 1) * 100;//多少行
        width = width > bgWidth ? bgWidth : width;
        bg.sizeDelta = new Vector2(width, yAdd);
        NotifyText.color = new Color(NotifyText.color.r, NotifyText.color.g, NotifyText.color.b, 1f);
        // Killing the tween without completing it keeps the earlier destroy callback from firing.
        rectMove.transform.DOKill(false);
        rectMove.anchoredPosition = Vector2.zero;
        rectMove.DOAnchorPosY(100f, 2f).OnComplete(() =>
        {
            UIManager.GetInstance().DestoryUI(this);
         });
    }

    /// <summary>
    /// 设置背景的大小
    /// </summary>
    private int GetbgWidth(string str)
    {
        float charWidth = 0;
        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];
            if ((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))//小小的数字和字母
            {
                charWidth += 0.5f;
            }
            else
            {
                charWidth += 1f;
            }
        }

        // Lowercase letters and digits count as half a character. For "ab1!" the sum is 0.5*3+1 =
        // 2.5, which rounds up to 3, giving 120.
        return Mathf.CeilToInt(charWidth) * 40;
    }

    public override void Hide()
    {
        base.Hide();
    }
}
