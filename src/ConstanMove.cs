/*
 * Drives a Rigidbody back and forth between Start_A and End_B with fixed velocity vectors, or
 * spins it at a fixed angular velocity, while IsAwakeMove is set. Init subscribes Restart to a
 * TrapItem on the same object, if one exists, so that trap's restart returns this object to
 * Start_A or to zero rotation.
 */
using UnityEngine;

/// <summary>
/// 固定力移动的东西
/// </summary>
public class ConstanMove : MonoBehaviour
{
    /// <summary>
    /// 上下、前后
    /// </summary>
    public enum ForceMoveType
    {
        Position,
        Rotate,
    }
    public ForceMoveType forceMove;
    /// <summary>
    /// Position 上
    /// Rotate 正向
    /// </summary>
    public Vector3 EnterVector;
    /// <summary>
    /// Position 下
    /// Rotate 反向
    /// </summary>
    public Vector3 EndVector;
    public bool IsAwakeMove;
    /// <summary>
    /// Position 位置
    /// </summary>
    public Vector3 Start_A;
    public Vector3 End_B;
    /// <summary>
    /// Phase: 0 moves with EnterVector toward End_B, and 1 moves with EndVector back toward
    /// Start_A. Restart resets it to 0.
    /// </summary>
    int index;
    TrapItem trapItem;
    public Rigidbody rig;
    private void Start()
    {
        Init();
    }
    private void Init()
    {
        trapItem = GetComponent<TrapItem>();
        if (trapItem)
        {
            trapItem.RestartCall += Restart;
        }
    }
    private void Update()
    {
        if (IsAwakeMove)
        {
            switch (forceMove)
            {

                case ForceMoveType.Position:
                    SetPosition();
                    break;
                case ForceMoveType.Rotate:
                    SetRotate();
                    break;
            }
        }
    }

    private void SetPosition()
    {
        if (index == 0)
        {
            rig.velocity = EnterVector;
            // Arrival counts within one unit of End_B. EnterVector is not derived from the two
            // points, so it has to point toward End_B for the phase to switch.
            if (Vector3.Distance(End_B, transform.localPosition) < 1)
            {
                index = 1;
            }
        }
        else if (index == 1)
        {
            rig.velocity = EndVector;
            if (Vector3.Distance(Start_A, transform.localPosition) < 1)
            {
                index = 0;
            }
        }
    }
    private void SetRotate()
    {
        rig.angularVelocity = EnterVector;
        index = 2;
    }

    public void Restart()
    {
        index = 0;
        switch (forceMove)
        {
            case ForceMoveType.Position:
                transform.localPosition = Start_A;
                break;
            case ForceMoveType.Rotate:
                transform.localEulerAngles = Vector3.zero;
                break;

        }
    }
}
