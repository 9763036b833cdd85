/*
 * Panel base: Init caches the CanvasGroup, and showing or hiding only toggles the object's active
 * state, which UIManager.GetUI checks.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    protected CanvasGroup canvasGroup;

    public virtual void Init()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public virtual void OnShow()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
