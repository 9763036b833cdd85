/*
 * Loading bar that adds reported progress to a running percentage, smooths the slider toward it
 * each frame, and hides itself 0.7 s after reaching 100.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UIPanelLoading : UIBase
{
    private static UIPanelLoading instance;
    public Text textP;
    public Slider slider;

    private float speed;
    private float percent;

    public static UIPanelLoading Instance
    {
        get { return instance; }
    }

    public override void Init()
    {
        base.Init();
        instance = this;
    }

    private float sliderPercent
    {
        get
        {
            return percent / 100f;
        }
    }

    public void SetPercent(float p)
    {
        // Values add up: calls with 40, 40 and 30 reach 110, which is clamped to 100 and schedules
        // OnHide.
        percent += p;
        if (percent >= 100f)
        {
            percent = 100;
            Invoke("OnHide", 0.7f);
        }
        textP.text = percent + "%";
    }

    private void Update()
    {
        slider.value = Mathf.SmoothDamp(slider.value, sliderPercent, ref speed, 0.3f);
    }

    private void OnHide()
    {
        UIManager.GetInstance().Hide(this, true);
    }
}
