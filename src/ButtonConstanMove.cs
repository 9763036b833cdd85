/*
 * Moves a Rigidbody once a linked button reports a trigger, either sliding it along the world up
 * or forward axis toward End_B or spinning it about the up axis. Start makes sure a Rigidbody
 * exists, hooks OnTrigger into the button's callback, and records the start position and kinematic
 * flag. OnTrigger then frees the body and arms Update, which drives the velocity every frame
 * through a small index state. Restart puts all of it back.
 */
using UnityEngine;

/// <summary>
/// 按钮控制固定移动的东西
/// </summary>
public class ButtonConstanMove : MonoBehaviour
{
    /// <summary>
    /// 上下、前后
    /// </summary>
    public enum ForceMoveType
    {
        UpAndDown,
        OrSo,
        Rotate,
    }
    [Header("按钮")]
    public ButtonConstanItem TriggerObj;
    [Header("移动方式")]
    public ForceMoveType forceMove;
    public bool IsLoop;
    [Header("终点")]
    public Vector3 End_B;
    Rigidbody rig;
    bool orgKinematic;
    /// <summary>
    /// Position 位置
    /// </summary>
    Vector3 Start_A;

    public float ForceSize;
    private void Start()
    {
        if (rig == null)
        {
            rig = GetComponent<Rigidbody>();
        }
        if (rig == null)
        {
            rig = gameObject.AddComponent<Rigidbody>();
        }
        // The button calls back with a string. Only "OnTrigger" and "Restart" are acted on, and
        // any other string is ignored.
        TriggerObj.targetAni = OnTrigger;
        orgKinematic = rig.isKinematic;
        Start_A = transform.localPosition;
    }
    bool IsAwakeMove;
    private void OnTrigger(string str)
    {
        if (str == "OnTrigger")
        {
            rig.isKinematic = false;
            IsAwakeMove = true;
        }
        else if (str == "Restart")
        {
            Restart();
        }
    }
    /// <summary>
    /// Movement phase: 0 heads toward End_B, 1 heads back toward Start_A (loop only), and 2 means
    /// finished, so the position branches do nothing.
    /// </summary>
    int index;
    private void Update()
    {
        if (IsAwakeMove)
        {
            switch (forceMove)
            {

                case ForceMoveType.UpAndDown:
                    SetUpAndDown(Vector3.up);
                    break;
                case ForceMoveType.OrSo:
                    SetUpAndDown(Vector3.forward);
                    break;
                case ForceMoveType.Rotate:
                    SetRotate();
                    break;
            }
        }
    }
    private void SetUpAndDown(Vector3 v)
    {
        if (IsLoop)
        {
            if (index == 0)
            {
                // Velocity is overwritten every frame, so the body keeps a steady ForceSize along
                // the axis. For example, UpAndDown with ForceSize 2 gives (0, 2, 0).
                rig.velocity = v * ForceSize;
                // Arrival counts within 0.5 units or once a large step has passed the end point.
                if (Vector3.Distance(End_B, transform.localPosition) < 0.5f || Vector3.Dot(End_B - transform.localPosition, rig.velocity) < 0)
                {
                    index = 1;
                }
            }
            else if (index == 1)
            {
                rig.velocity = -v * ForceSize;
                if (Vector3.Distance(Start_A, transform.localPosition) < 0.5f || Vector3.Dot(Start_A - transform.localPosition, rig.velocity) < 0)
                {
                    index = 0;
                }
            }
        }
        else
        {
            if (index == 0)
            {
                rig.velocity = v * ForceSize;
                if (Vector3.Distance(End_B, transform.localPosition) < 0.5f || Vector3.Dot(End_B - transform.localPosition, rig.velocity) < 0)
                {
                    // A one-way move stops here.
                    rig.velocity = Vector3.zero;
                    // Index 2 matches neither branch, so later frames leave the velocity at zero
                    // until Restart sets the index back to 0.
                    index = 2;
                }
            }
        }
    }
    private void SetRotate()
    {
        rig.angularVelocity = Vector3.up * ForceSize;
        index = 2;
    }

    /// <summary>
    /// Resets the pose and waits for the button again.
    /// </summary>
    public void Restart()
    {
        index = 0;
        IsAwakeMove = false;
        rig.velocity = Vector3.zero;
        rig.angularVelocity = Vector3.zero;
        // The kinematic flag returns to the value read in Start, so a body that began kinematic
        // stays put until the next button press.
        rig.isKinematic = orgKinematic;
        switch (forceMove)
        {
            case ForceMoveType.UpAndDown:
                transform.localPosition = Start_A;
                break;
            case ForceMoveType.OrSo:
                transform.localPosition = Start_A;
                break;
            case ForceMoveType.Rotate:
                transform.localEulerAngles = Vector3.zero;
                break;

        }
    }
}
