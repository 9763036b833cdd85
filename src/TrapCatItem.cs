/*
 * A trap that kills the car on contact. It schedules a level restart after restartDelay when hit
 * by a drawn LinePoint (if collisionWtihLine is set) or by any object carrying a TriggerItem.
 * isEnd blocks further hits until Restart or OnEnd clears it. The inherited Rigidbody is made
 * kinematic on a kill, on Restart and in OnEnd, so the trap stays in place.
 */
using UnityEngine;

/// <summary>
/// 捕兽夹
/// </summary>
public class TrapCatItem : TrapItem
{

    /// <summary>
    /// 和画的线碰撞需取消
    /// </summary>
    public bool collisionWtihLine;
    public float restartDelay;
    protected override void Start()
    {
        base.Start();
    }
    private void OnCollisionEnter(Collision collision)
    {

        if (isEnd)
        {
            return;
        }
        CarItem item = collision.gameObject.GetComponent<CarItem>();
        if (item)
        {
            isEnd = true;
            rig.isKinematic = true;
            item.OnDie();
        }
        if (collisionWtihLine && collision.gameObject.name.Equals("LinePoint"))
        {
            isEnd = true;
            Invoke("OnEnd", restartDelay);
        }
        if (collision.gameObject != null && collision.gameObject.GetComponent<TriggerItem>())
        {
            isEnd = true;
            Invoke("OnEnd", restartDelay);
        }
    }
    public override void Restart()
    {
        rig.isKinematic = true;
        base.Restart();
        isEnd = false;

    }

    void OnEnd()
    {
        rig.isKinematic = true;
        DrawLineMode.Instance.Restart();
        isEnd = false;
    }
}
