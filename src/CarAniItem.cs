/*
 * Drives a wheeled rigidbody forward for half a second, brakes it, then starts a player animation
 * and the customer animation on the stored mode. FixedUpdate applies motor torque only while
 * canMove is set, and it matches the wheel meshes to their colliders on every physics step.
 * OnStart must supply the mode before OnStartCar, because the last step calls into it.
 */
using UnityEngine;

public class CarAniItem : MonoBehaviour
{
    public WheelCollider wheelForward;
    public WheelCollider wheelBack;
    public GameObject objWheelForward;
    public GameObject objwheelBack;

    public Animator aniPlayer;
    public float strength = 700;
    private DrawLineMode mode;
    private bool canMove;
    private bool isEnd;
    private bool aniPlayed;

    private Rigidbody rig;
    // Start is called before the first frame update
    void Start()
    {
        rig = GetComponent<Rigidbody>();
        rig.centerOfMass = new Vector3(0f, 0.1f, 0f);

        // Replaces whatever strength the inspector set with 2200.
        strength = 2200;
        transform.localPosition = new Vector3(-0.05f, 0.9f, 19.54f);
    }

    public void OnStart(DrawLineMode d)
    {
        mode = d;
    }

    private void FixedUpdate()
    {
        if (canMove)
        {
            wheelForward.motorTorque = strength;
            wheelBack.motorTorque = strength;
        }
        SetPosAndRotate(wheelForward, objWheelForward);
        SetPosAndRotate(wheelBack, objwheelBack);
    }

    private void SetPosAndRotate(WheelCollider wheel, GameObject go)
    {
        wheel.GetWorldPose(out Vector3 pos, out Quaternion quat);
        go.transform.position = pos;
        go.transform.rotation = quat;
    }

    public void OnStartCar()
    {
        canMove = true;
        // Invoke finds OnStopCar by its name. The chain runs 0.5 s of drive and waits 0.3 s more
        // before PlayAni.
        Invoke("OnStopCar", 0.5f);
    }

    private void OnStopCar()
    {
        canMove = false;
        wheelForward.motorTorque = 0;
        wheelBack.motorTorque = 0;
        wheelForward.brakeTorque = 1200;
        wheelBack.brakeTorque = 1200;
        isEnd = true;
        Invoke("PlayAni", 0.3f);
    }

    private void PlayAni()
    {
        aniPlayer.SetBool("take", true);
        mode.PlayCustomerAni();
        aniPlayed = true;
    }

}
