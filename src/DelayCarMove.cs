/*
 * Puts the car under manual control at start. After each finished drawing, it calls OnMoveCar once
 * delayCar seconds have passed.
 */
using UnityEngine;

/// <summary>
/// 画完线后延迟小车移动
/// </summary>
public class DelayCarMove : TriggerItem
{
    public float delayCar;
    protected override void OnStart()
    {
        base.OnStart();

        DrawLineMode.Instance.OnControlCarManual();
        DrawLineMode.Instance.RegisterDraw(OnDraw);
    }
    public void OnDraw()
    {
        Invoke("SetDelayCarMove", delayCar);
    }
    private void SetDelayCarMove()
    {
         
            DrawLineMode.Instance.OnMoveCar();
        
    }

}
