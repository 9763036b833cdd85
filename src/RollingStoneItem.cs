using UnityEngine;

/// <summary>
/// 滚动的石头
/// </summary>
public class RollingStoneItem : TriggerItem
{
    bool orgKinematic = true;
    protected Vector3 orgAngle;
    protected Vector3 orgPos;

    Rigidbody rig;
    public override void Restart()
    {
        base.Restart();

        transform.eulerAngles = orgAngle;
        transform.position = orgPos;
        if (rig)
        {
            // Restores the kinematic state read at start; with no Rigidbody orgKinematic stays true
            // and is never used.
            rig.isKinematic = orgKinematic;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
        orgAngle = transform.eulerAngles;
        orgPos = transform.position ;
        if (rig == null)
        {
            rig = GetComponent<Rigidbody>();
            if (rig)
            {
                orgKinematic = rig.isKinematic;
            }
        }
    }
}
