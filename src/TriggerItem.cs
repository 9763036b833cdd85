using UnityEngine;

/// <summary>
/// Base of every level item that DrawLineMode starts and restarts.
/// </summary>
public class TriggerItem : MonoBehaviour
{
    public void Onstart()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnTrigger(CarItem car)
    {
    }

    public virtual void Restart()
    {
    }

    protected virtual TriggerType GetTriggerType()
    {
        return TriggerType.None;
    }
}
