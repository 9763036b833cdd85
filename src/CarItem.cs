/*
 * Drives a two-wheeled physics car for DrawLineMode. OnStart links the mode and OnMove releases
 * the brakes. From then on, FixedUpdate applies motor torque each physics step and checks for a
 * stall, while the wheel meshes follow their colliders every step. Entering an object named "Win"
 * starts the win sequence, and OnDie plays the explosion; both report back to the mode, whose
 * Restart calls this Restart to return the car to its start. isEnd and isDie keep a win and a
 * death from both happening.
 */
using DG.Tweening;
using UnityEngine;

public class CarItem : MonoBehaviour
{
    public float strength=10;
    public WheelCollider wheelForward;
    public WheelCollider wheelBack;
    public GameObject objWheelForward;
    public GameObject objwheelBack;
    public ParticleSystem particleExplosion;
    public GameObject model;
    public Transform endPos;
    public Animator aniPlayer;
    protected Rigidbody rig;
    protected bool canMove;
    protected bool isEnd;//胜利
    protected Vector3 orgPos;
    protected DrawLineMode mode;
    protected bool isDie;
    protected float checkTime;//检查不运动的时间

    protected void Awake()
    {
        rig=GetComponent<Rigidbody>();
        orgPos = transform.position;
        // Replaces any inspector value of strength. orgPos is captured here, so the start position
        // is wherever the car sits when Awake runs.
        strength = 1800;
    }

    public virtual void OnStart(DrawLineMode d)
    {
        mode = d;
        // The center of mass is set here in local space; SnowCarItem replaces it when it starts
        // moving.
        rig.centerOfMass = new Vector3(0, 0.1f, 0.5f);
    }


    protected virtual void FixedUpdate()
    {
        if (canMove)
        {
            wheelForward.motorTorque = strength;
            wheelBack.motorTorque = strength;
            CheckSpeed();

        }

        SetPosAndRotate(wheelForward, objWheelForward);
        SetPosAndRotate(wheelBack, objwheelBack);
    }

    protected void CheckSpeed()
    {
        // Only world z velocity counts, so a car moving sideways or backwards counts as stalled;
        // any step above 1 resets the timer.
        if (rig.velocity.z <= 1f)
        {
            checkTime += Time.deltaTime;
            // About two seconds of stalling in a row restarts the level.
            if (checkTime > 2f)
            {
                GameRestart();
                if (GameManager.Instance != null)
                {
                    var levelController = GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController;
                    GameDataSender.SendEventMsg(DataSenderConfig.level_die_ + levelController.currentId.ToString());
                }
            }
        }
        else
        {
            checkTime = 0;
        }
    }

    protected void SetPosAndRotate(WheelCollider wheel, GameObject go)
    {
        Vector3 pos;
        Quaternion q;
        wheel.GetWorldPose(out pos, out q);
        go.transform.position = pos;
        go.transform.rotation = q;
    }

    public virtual void OnMove()
    {
        canMove = true;
        // The 5000 brake torque set by Restart holds the car until this point.
        wheelForward.brakeTorque = 0;
        wheelBack.brakeTorque = 0;
    }
    //暂停
    protected void OnStopCar()
    {
        canMove = false;
        wheelForward.motorTorque = 0;
        wheelBack.motorTorque = 0;
        wheelForward.brakeTorque = 900;
        wheelBack.brakeTorque = 900;
    }
    //暂停
    protected void OnStopCarTure()
    {
        // Freezes physics and turns the car back to zero local rotation over one second with
        // DOTween.
        rig.isKinematic = true;
        transform.DOLocalRotate(Vector3.zero, 1);
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void Restart()
    {
        gameObject.SetActive(true);
        transform.position = orgPos;
        canMove = false;
        isDie = false;
        isEnd = false;
        strength = 1800;
        wheelForward.motorTorque = 0;
        wheelBack.motorTorque = 0;
        transform.localEulerAngles = Vector3.zero;
        // Heavy brakes keep the car still until OnMove. The rigidbody stays kinematic for 0.1 s
        // after the teleport to orgPos, then DelayKinematic hands it back to physics.
        wheelForward.brakeTorque = 5000;
        wheelBack.brakeTorque = 5000;
        checkTime = 0;
        if (particleExplosion)
        {
            particleExplosion.gameObject.SetActive(false);
        }
        if (model)
        {
            model.SetActive(true);
        }

        rig.isKinematic = true;
        Invoke("DelayKinematic", 0.1f);

    }

    protected void DelayKinematic()
    {
        rig.isKinematic = false;
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("End"))
        {

        }
        else if (other.gameObject.name.Equals("Win"))
        {
            if (isEnd)
            {
                return;
            }
            if (isDie)
            {
                return;
            }
            // The car animation starts at once, while PlayEnd (win, brakes, final camera) follows
            // 0.5 s later.
            Invoke("PlayEnd", 0.5f);
            mode.StartPlayCarAni();
            isEnd = true;
        }
    }

    protected void PlayEnd()
    {
        mode.OnWin();
        OnStopCar();
        mode.PlayCameraAni();
    }



    public void OnDie()
    {
        // A second death, or a death after a win, is ignored.
        if (isDie)
        {
            return;
        }
        if (isEnd)
        {
            Debug.LogWarning("《《《《《《《《爆炸触发：但是先过关了，不触发爆炸》》》》》》》》");
            return;
        }

        canMove = false;
        isDie = true;
        if (particleExplosion)
        {
            particleExplosion.gameObject.SetActive(true);
            particleExplosion.Play();
        }
        if (model)
        {
            model.SetActive(false);
        }
        if (GameManager.Instance != null)
        {
            
            var levelController = GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController;
            GameDataSender.SendEventMsg(DataSenderConfig.level_die_ + levelController.currentId.ToString());
        }

        // After 0.7 s, mode.Restart calls back into Restart on this car, which hides the explosion
        // and shows the model again.
        Invoke("GameRestart", 0.7f);
    }



    protected void GameRestart()
    {
        mode.Restart();
    }

    public void OnSpeedChange(float speed)
    {
        // Adds a push along the car's facing and raises the torque by 100 per unit of speed until
        // Restart.
        rig.velocity += speed * transform.forward;
        strength += speed * 100;
    }
}
