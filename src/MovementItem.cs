/*
 * Makes the collider a trigger at start so nothing collides with it before a line is drawn. The
 * collider turns solid after drawing and becomes a trigger again on Restart.
 */
using UnityEngine;

/// <summary>
/// 运动的物体
/// </summary>
public class MovementItem : TriggerItem
{
    Collider col;
    DrawLineMode mode;
    private void Start()
    {
        col = GetComponent<Collider>();
    }
    protected override void OnStart()
    {
        base.OnStart();
        mode = DrawLineMode.Instance;
        mode.RegisterDraw(OnDraw);
        col.isTrigger = true;
    }
    public void OnDraw()
    {
        col.isTrigger = false;
    }
    public override void Restart()
    {
        base.Restart();
        col.isTrigger = true;
    }
}
