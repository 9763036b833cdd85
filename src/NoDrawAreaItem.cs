/*
 * Reverses the usual pattern: the first collider found on the object or its children is solid
 * before drawing, becomes a trigger once a line is drawn, and turns solid again on Restart. A
 * missing collider is skipped at each step.
 */
using UnityEngine;

/// <summary>
/// 限制线只能在某个范围画
/// </summary>
public class NoDrawAreaItem : TriggerItem
{
    Collider col;
    DrawLineMode mode;
    private void Start()
    {
        col = GetComponentInChildren<Collider>();
    }
    protected override void OnStart()
    {
        base.OnStart();
        mode = DrawLineMode.Instance;
        mode.RegisterDraw(OnDraw);
        if(col != null)
        {
            col.isTrigger = false;
        }
    }
    public void OnDraw()
    {
        if (col != null)
        {
            col.isTrigger = true;
        }
    }
    public override void Restart()
    {
        base.Restart();
        if (col != null)
        {
            col.isTrigger = false;
        }
    }
}
