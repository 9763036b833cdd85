/*
 * Shows the progress of an Addressables scene load as a percentage while it runs; EndLoading fades
 * the panel out and then hides it through the UI manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.UI;

public class UIPanelSceneLoading : UIBase
{

    public Text textLoading;
    public AsyncOperationHandle<SceneInstance> handle;
    private float countTime;
    public static UIPanelSceneLoading Instance { get; private set; }

    private bool isLoading;
    void Start()
    {
        // Instance is set in Start, so it stays null until this object's first frame.
        Instance = this;
    }

    public override void OnShow()
    {
        base.OnShow();
        // Restores full opacity, because EndLoading leaves the canvas group faded to zero.
        canvasGroup.alpha = 1;
    }


    public void StartLoading(AsyncOperationHandle<SceneInstance> h)
    {
        isLoading = true;
        this.handle = h;
        textLoading.text = "10%";
        countTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePercent();
    }


    public void EndLoading()
    {
        isLoading = false;
        canvasGroup.DOFade(0f, 0.5f).OnComplete(() =>
        {
            UIManager.GetInstance().Hide(this, false);
        });
    }

    private void UpdatePercent()
    {
        if (isLoading)
        {
            countTime += Time.deltaTime;
            var percent = handle.PercentComplete * 100;
            // The "00" format rounds and pads: 0.456 shows as 46%, 0.05 as 05%, and 1.0 as 100%.
            textLoading.text = percent.ToString("00") + "%";
        }

    }

}
