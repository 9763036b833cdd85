/*
 * Resets a Cinemachine camera's field of view to startField and, after a delay, tweens it to
 * endField.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CameraAni : MonoBehaviour
{
    public float startField=75;
    public float endField=60;
    private CinemachineVirtualCamera cam;

    public void PlayAni(float delay=1)
    {
        cam = GetComponent<CinemachineVirtualCamera>();
        cam.m_Lens.FieldOfView = startField;
        // Invoke finds DelayAni by its name, so renaming that method stops the tween.
        Invoke("DelayAni",delay);
    }

    private void DelayAni()
    {        
        DOTween.To(() => cam.m_Lens.FieldOfView, (x) => cam.m_Lens.FieldOfView = x, endField, 1f).SetEase(Ease.OutBack);
    }

}
