/*
 * Switches a Rigidbody to dynamic and a collider to solid once a line is drawn, and can start the
 * car after a set delay. OnStart records the body's kinematic flag, world position and rotation,
 * along with the collider's trigger flag. Restart writes these back only when the matching IsAlter
 * flag is on.
 */
using UnityEngine;

/// <summary>
/// 线画完之后的触发器
/// </summary>
public class LineDrawingTrigger : TriggerItem
{
    /// <summary>
    /// These defaults of true stay in place when no Rigidbody or Collider is found.
    /// </summary>
    bool orgKinematic = true;
    bool orgIsTrigger = true;
    protected Vector3 orgAngle;
    protected Vector3 orgPos;
    [Header("【Tips:是否需要画完线修改刚体状态】")]
    public bool IsAlterRig;
    [Header("【Tips:不需要修改刚体可忽略】")]
    public Rigidbody rig;
    [Header("【Tips:是否需要画完线修改碰撞体状态】")]
    public bool IsAlterColl;
    [Header("【Tips:不需要修改碰撞体可忽略】")]
    public Collider coll;


    [Header("【Tips:是否需要小车延迟移动】")]
    public bool IsDelayCar;
    public float delayCar;

    DrawLineMode mode;
    protected override void OnStart()
    {

        base.OnStart();
        mode = DrawLineMode.Instance;
        mode.RegisterDraw(OnDraw);


        if (IsAlterRig)
        {
            if (rig == null)
            {
                rig = GetComponent<Rigidbody>();
            }
            if (rig != null)
            {
                orgKinematic = rig.isKinematic;
                // The world-space pose is recorded here and restored in Restart, since the body
                // moves freely once it is no longer kinematic.
                orgAngle = rig.transform.eulerAngles;
                orgPos = rig.transform.position;
            }
        }


        if (IsAlterColl)
        {
            if (coll == null)
            {
                coll = GetComponent<Collider>();


            }
            if (coll != null)
            {
                orgIsTrigger = coll.isTrigger;
            }
        }

        if (IsDelayCar)
        {
            DrawLineMode.Instance.OnControlCarManual();
        }
    }
    bool IsStart;
    public void OnDraw()
    {
        IsStart = true;
        if (rig)
        {
            rig.isKinematic = false;
        }
        if (coll)
        {

            coll.isTrigger = false;
        }
        if (IsDelayCar)
        {
            Invoke("SetDelayCarMove", delayCar);
        }
    }
    public override void Restart()
    {
        base.Restart();
        IsStart = false;
        if (IsAlterRig && rig != null)
        {
            rig.isKinematic = orgKinematic;
            rig.transform.eulerAngles = orgAngle;
            rig.transform.position = orgPos;
        }
        if (IsAlterColl && coll != null)
        {
            coll.isTrigger = orgIsTrigger;
        }
    }

    void SetDelayCarMove()
    {
        // Restart clears IsStart, so a delayed call still pending from before a restart does not
        // move the car.
        if (IsStart)
        {
            DrawLineMode.Instance.OnMoveCar();
        }
    }
}
