/*
 * A CarItem variant that, when it starts moving, shifts the center of mass to objCenter and pushes
 * forward with orgStrength.
 */
using UnityEngine;

public class SnowCarItem : CarItem
{

    public GameObject objCenter;
    public float orgStrength = 100;
    private GameObject lastCollision;
    public override void OnStart(DrawLineMode d )
    {
        base.OnStart(d);
    }

    public override void OnMove()
    {
        base.OnMove();
        rig.centerOfMass = objCenter.transform.localPosition;
        // A one-time world +z force on top of the usual motor torque.
        rig.AddForce(Vector3.forward * orgStrength);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!canMove)
        {
            return;
        }
        if (collision.collider != null)
        {
            // Records the object last hit while the car can move.
            lastCollision = collision.collider.gameObject;
        }
    }
}
