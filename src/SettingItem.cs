/*
 * Runs a settings popup that slides and spins open or closed, shows sound and vibration toggles
 * from the player's saved data, and writes changes back. Each toggle change updates the icon pair
 * first, then the player data, then saves; sound changes also fire the optional callbacks.
 * isAniFinish locks OnShow and OnClose while a slide tween runs, so a tap during the animation is
 * ignored.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingItem : MonoBehaviour
{
    public GameObject item;
    public GameObject itemRotate;
    public Image sound1;
    public Image sound2;
    public Image shake1;
    public Image shake2;
    /// <summary>
    /// Starts true so the first OnShow is allowed; each slide tween's OnComplete sets it back to
    /// true.
    /// </summary>
    private bool isAniFinish = true;
    public Action openSoundCall;
    public Action closeSoundCall;
    public bool IsShow { get; private set; }

    private PlayerController playerController;
    // Start is called before the first frame update
    void Start()
    {
        // OnShow and the toggle methods read this, so they must not run before Start.
        playerController = GameManager.Instance.GetController(ControllerType.Player) as PlayerController;
    }

    public void OnShow()
    {
        if (!isAniFinish)
        {
            return;
        }
        isAniFinish = false;
        IsShow = true;
        item.SetActive(true);
        RectTransform rect = item.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 300);
        rect.DOAnchorPosY(-50f, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             isAniFinish = true;
         });
        // LocalAxisAdd adds a full turn to the current angle; an absolute target of 360 would
        // equal 0 and give no spin.
        itemRotate.transform.DOLocalRotate(new Vector3(0f, 0f, 360), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBack);
        ChangeSound(playerController.PlayerData.OpenSound);
        ChangeShake(playerController.PlayerData.OpenShake);
    }

    public void OpenSound()
    {
        ChangeSound(true);
        playerController.PlayerData.ChangeSound(true);
        playerController.PlayerData.SaveData();
        if (openSoundCall != null)
        {
            openSoundCall();
        }
    }

    public void OnMute()
    {
        ChangeSound(false);
        playerController.PlayerData.ChangeSound(false);
        playerController.PlayerData.SaveData();
        if (closeSoundCall != null)
        {
            closeSoundCall();
        }
    }

    /// <summary>
    /// sound1 is the icon for on and sound2 the icon for off; exactly one of them is active.
    /// </summary>
    private void ChangeSound(bool open)
    {
        if (open)
        {
            sound1.gameObject.SetActive(true);
            sound2.gameObject.SetActive(false);
        }
        else
        {
            sound1.gameObject.SetActive(false);
            sound2.gameObject.SetActive(true);
        }
    }

    private void ChangeShake(bool open)
    {
        if (open)
        {
            shake1.gameObject.SetActive(true);
            shake2.gameObject.SetActive(false);
        }
        else
        {
            shake1.gameObject.SetActive(false);
            shake2.gameObject.SetActive(true);
        }
    }


    public void OpenShake()
    {
        ChangeShake(true);
        playerController.PlayerData.ChangeVibrate(true);
        playerController.PlayerData.SaveData();
    }
    public void CloseShake()
    {
        ChangeShake(false);
        playerController.PlayerData.ChangeVibrate(false);
        playerController.PlayerData.SaveData();
    }

    public void OnClose()
    {
        if (!isAniFinish)
        {
            return;
        }
        isAniFinish = false;
        // IsShow turns false at once, but the panel stays active until the slide tween completes.
        IsShow = false;
        item.GetComponent<RectTransform>().DOAnchorPosY(300, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             item.SetActive(false);
             isAniFinish = true;
         });
        itemRotate.transform.DOLocalRotate(new Vector3(0f, 0f, -360), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBack);
    }
}
