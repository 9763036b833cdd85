/*
 * A trap that kills the car on contact. When collisionWtihLine is set, it also restarts the level
 * restartDelay seconds after a drawn LinePoint hits it. isEnd blocks further hits until Restart or
 * OnEnd clears it.
 */
using UnityEngine;

/// <summary>
/// 爆炸
/// </summary>
public class ExplosionItem : TrapItem
{

    /// <summary>
    /// 和画的线碰撞需取消
    /// </summary>
    public bool collisionWtihLine;
    public float restartDelay;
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
            item.OnDie();
        }
        if (collisionWtihLine && collision.gameObject.name.Equals("LinePoint"))
        {
            isEnd = true;
            Invoke("OnEnd", restartDelay);
        }
    }
    public override void Restart()
    {
        base.Restart();
        isEnd = false;

    }

    void OnEnd()
    {
        DrawLineMode.Instance.Restart();
        isEnd = false;


    }
}
