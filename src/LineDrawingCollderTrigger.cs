/*
 * Keeps the object's collider a trigger until a drawing finishes, then makes it solid. The
 * draw-mode restart turns it back into a trigger.
 */
using UnityEngine;

/// <summary>
/// 刚胶变触发器
/// </summary>
public class LineDrawingCollderTrigger : MonoBehaviour
{
    Collider coll;
    private void Start()
    {
        coll = GetComponent<Collider>();
        if (coll != null)
        {
            coll.isTrigger = true;
        }
        DrawLineMode.Instance.RegisterDraw(OnTrigger);
        DrawLineMode.Instance.RegisterRestart(OnRestart);
    }

    private void OnTrigger()
    {
        if (coll)
        {
            coll.isTrigger = false;
        }
    }
    private void OnRestart()
    {
        if (coll)
        {
            coll.isTrigger = true;
        }
    }
}
