/*
 * A physics sphere that chases the drawing cursor. OnMove sets a target and FixedUpdate drives the
 * sphere's velocity toward it, while StopMove parks it as a kinematic trigger. GetPos reports its
 * position rounded to two decimals.
 */
using UnityEngine;

public class DrawRigItem : MonoBehaviour
{
    private Rigidbody rig;
    float moveSpeed = 20f;
    Vector3 targetPos;
    private Collider sphereCollider;
    private bool isTouched;

    public void OnStart()
    {
        rig = GetComponent<Rigidbody>();

        // With X frozen, the sphere moves only in the y-z plane it started in.
        rig.constraints = RigidbodyConstraints.FreezePositionX;
        rig.useGravity = false;
        rig.isKinematic = false;
        sphereCollider = GetComponent<SphereCollider>();
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
        targetPos = pos;
    }

    public void StopMove()
    {
        isTouched = false;
        rig.isKinematic = true;
        sphereCollider.isTrigger = true;
    }

    private void FixedUpdate()
    {
        if (isTouched)
        {
            // Velocity is proportional to the gap, so the sphere slows as it arrives: 0.5 units
            // away gives 10 units per second.
            rig.velocity = (targetPos - transform.position) * moveSpeed;
        }

    }

    public void OnMove(Vector3 target)
    {
        isTouched = true;
        if (sphereCollider.isTrigger)
        {
            sphereCollider.isTrigger = false;
        }
        if (rig.isKinematic)
        {
            rig.isKinematic = false;
        }
        targetPos = target;
    }

    public Vector3 GetPos()
    {
        return new Vector3(FormatPos(transform.position.x), FormatPos(transform.position.y), FormatPos(transform.position.z));
    }

    private float FormatPos(float a)
    {
        // Example: 1.237 formats to "1.24" and parses back as 1.24.
        return float.Parse(a.ToString("0.00"));
    }
}
