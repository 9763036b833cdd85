/*
 * Trap base that records its world position and rotation in Start, and on Restart puts them back
 * and then runs RestartCall if one is set.
 */
using System;
using UnityEngine;

/// <summary>
/// Trap that goes back to its placed pose on restart.
/// </summary>
public class TrapItem : TriggerItem
{
    protected bool isEnd;
    protected Rigidbody rig;
    public Action RestartCall;
    private Vector3 orgPos;
    private Vector3 orgAngle;

    protected virtual void Start()
    {
        // rig is null when the object has no Rigidbody.
        rig = GetComponent<Rigidbody>();
        orgPos = transform.position;
        orgAngle = transform.eulerAngles;
    }

    public override void Restart()
    {
        base.Restart();
        transform.position = orgPos;
        transform.eulerAngles = orgAngle;
        if (RestartCall != null)
        {
            RestartCall();
        }
    }
}
