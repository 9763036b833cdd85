/*
 * Result popup that shows recording status text, opens a share panel that scales in, captures the
 * screen into a raw image, and links to the next level or an ad reward. OnShow starts with the
 * popup hidden. When the hp system switch is 0, it also hides the ad and share buttons, moves the
 * share button into the ad button's slot and sets the next button's x to 0.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelShare : UIBase
{
    public GameObject imageBg;
    public GameObject objParnet;
    public RawImage rawImageShare;
    public GameObject btnShare;
    public Text textRecord;
    public GameObject WatchAdHp;
    public Text WatchAdGetHpNums;
    public GameObject NextBtn;
    private Texture2D shotTex;

    public override void OnShow()
    {
        base.OnShow();
        objParnet.SetActive(false);
        imageBg.SetActive(false);
        WatchAdView();
    }

    //TK
    public void OpenShare()
    {
        textRecord.text = "录屏结束";
        OpenSharePanel();
    }

    public void StartRecord()
    {
        textRecord.text = "录屏中...";
    }

    public void EndRecord()
    {
        textRecord.text = "录屏结束";
    }

    public void OnShare()
    {
        TKShareManager.VideoShare();
    }

    public void NextLevel()
    {
        OnClosed();
        (UIManager.GetInstance().GetUI("UIPanelMain") as UIPanelMain).NextLevel();
    }


    public void OnClosed()
    {
        imageBg.SetActive(false);
        objParnet.SetActive(false);
    }

    private void OpenSharePanel()
    {
        imageBg.SetActive(true);
        objParnet.SetActive(true);
        objParnet.transform.localScale = Vector3.zero;
        objParnet.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack);
        btnShare.gameObject.SetActive(false);
    }

    public void OnScreenShoot()
    {

        // Runs on GameManager's coroutine host, so the capture still finishes if this panel is
        // deactivated in the meantime.
        GameManager.Instance.StartCoroutine(ScreenShootIE());
    }

    public IEnumerator ScreenShootIE()
    {

        // ReadPixels has to wait for the end of the frame so the finished frame is in the buffer.
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        // Frees the previous capture before replacing it, so repeated shots do not pile up
        // textures.
        Destroy(shotTex);
        shotTex = tex;
        rawImageShare.texture = tex;
    }

    public void Click_AdBtn_AddHp()
    {
        UIPanelMain.Instance.Click_AdBtn_AddHp();
        // Claims the reward through the main panel first, then closes this popup and moves to the
        // next level.
        NextLevel();
    }

    private void WatchAdView()
    {
        WatchAdGetHpNums.text = "+" + Config.BMSConfig.WatchAdGetHpNums;
        if (Config.BMSConfig.HpSystemSwitch == 0)
        {
            WatchAdHp.SetActive(false);
            btnShare.transform.localPosition = WatchAdHp.transform.localPosition;
            btnShare.gameObject.SetActive(false);
            NextBtn.transform.localPosition = new Vector3(0, NextBtn.transform.localPosition.y, NextBtn.transform.localPosition.z);
        }
    }
}
