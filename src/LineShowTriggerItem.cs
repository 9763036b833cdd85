/*
 * Holds a Rigidbody kinematic until a line is drawn, then lets physics move it. The draw-mode
 * restart makes it kinematic again, leaving it where it stopped.
 */
using UnityEngine;

/// <summary>
/// 画线后激活对象
/// </summary>
public class LineShowTriggerItem : MonoBehaviour
{
    Rigidbody rig;
    private void Start()
    {
        rig = GetComponent<Rigidbody>();
        if (rig != null)
        {
            rig.isKinematic = true;
        }
        DrawLineMode.Instance.RegisterDraw(OnTrigger);
        DrawLineMode.Instance.RegisterRestart(OnRestart);
    }

    private void OnTrigger()
    {
        if (rig)
        {
            rig.isKinematic = false;
        }
    }
    private void OnRestart()
    {
        if (rig)
        {
            rig.isKinematic = true;
        }
    }
}
