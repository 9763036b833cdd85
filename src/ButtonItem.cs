/*
 * A button that fires once when the car, a car part or an object named LinePoint enters its
 * trigger, replaying its own tween and a target tween. Restart rewinds both tweens and re-arms it.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonItem : TriggerItem
{
    public DOTweenAnimation ani;
    public DOTweenAnimation targetAni;
    bool isTriggered;
    protected override void OnTrigger(CarItem car)
    {
        base.OnTrigger(car);
        if (ani)
        {
            ani.DORestart();
        }
        if (targetAni)
        {
            targetAni.DORestart();
        }
        isTriggered = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        // One press per run: after the first trigger, entries are ignored until Restart clears
        // isTriggered.
        if (isTriggered)
        {
            return;
        }
        CarItem item = other.GetComponent<CarItem>();
        if (item != null)
        {
            OnTrigger(item);
            return;
        }
        CarPartItem partItem = other.GetComponent<CarPartItem>();
        // A car part presses the button on behalf of the car it belongs to.
        if (partItem)
        {
            OnTrigger(partItem.car);
        }
        if (other.name.Equals("LinePoint"))
        {
            print("LinePointerwe");

            OnTrigger(item);
        }
    }
    public override void Restart()
    {
        base.Restart();
        if (ani)
        {
            ani.DORewind();
        }
        if (targetAni)
        {
            targetAni.DORewind();
        }
        isTriggered = false;
    }
    protected override TriggerType GetTriggerType()
    {
        return TriggerType.Button;
    }
}
