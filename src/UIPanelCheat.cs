/*
 * Watches for a hidden touch sequence in the top third of the screen and opens a debug panel for
 * turning ads off or clearing saved preferences. A press that starts in that band and is released
 * below it counts as a drag. A release inside the band is a tap, and the tap advances the sequence
 * only if the drags since the last tap match checkIndex at the current step.
 */
using UnityEngine;

public class UIPanelCheat : UIBase
{
    public GameObject parent;

    /// <summary>
    /// Drags needed before each tap are 2, 3 and then 1. A wrong count at a tap clears the drags
    /// but keeps the step already reached.
    /// </summary>
    private int[] checkIndex = new int[3] { 2, 3, 1 };


    private int DragCount;
    private int ClickCount;
    private int curIndex;

    private bool touchDown;
    private float height;
    private void Start()
    {
        height = Screen.height / 3f;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.y >= height * 2)
        {
            touchDown = true;
        }
        if (Input.GetMouseButtonUp(0) && touchDown)
        {
            if (Input.mousePosition.y <= height * 2)
            {
                DragDown();
            }
            else
            {
                if (DragCount == checkIndex[curIndex])
                {
                    Checked();
                }
                DragCount = 0;
                ClickCount++;
            }
            touchDown = false;
        }
    }

    public void ShowCheat()
    {
        parent.SetActive(true);
        UIPanelMain.Instance.objCheat.SetActive(true);
    }

    public void OnNoAd()
    {
        GameManager.Instance.NoAd = true;
    }

    public void OnClearData()
    {
        PlayerPrefs.DeleteAll();
        GameManager.NeedClear = true;
    }

    public void OnClose()
    {
        ResetCheat();
        parent.SetActive(false);
    }

    public void MaxDebug()
    {
    }

    private void DragDown()
    {
        DragCount++;
    }

    private void Checked()
    {
        Debug.Log("C");
        curIndex++;
        DragCount = 0;
        ClickCount = 0;
        if (curIndex == checkIndex.Length)
        {
            ShowCheat();
            ResetCheat();
        }
    }

    private void ResetCheat()
    {
        curIndex = 0;
        DragCount = 0;
        ClickCount = 0;
    }
}
