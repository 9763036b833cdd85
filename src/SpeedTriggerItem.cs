/*
 * Passes speed to the car's OnSpeedChange the first time the car or one of its parts enters the
 * trigger. Later entries are ignored until Restart clears the flag.
 */
using UnityEngine;

public class SpeedTriggerItem : TriggerItem
{
    public int speed;
    /// <summary>
    /// Speed applies once per run; Restart clears the flag.
    /// </summary>
    bool isTrigger;
    protected override void OnTrigger(CarItem car)
    {
        base.OnTrigger(car);
        isTrigger = true;
        car.OnSpeedChange(speed);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (isTrigger)
        {
            return;
        }
        CarItem item = other.GetComponent<CarItem>();
        if (item != null)
        {
            OnTrigger(item);
            return;
        }
        // A part entering applies the change to the car it belongs to, so the body and its parts
        // count as one hit.
        CarPartItem partItem = other.GetComponent<CarPartItem>();
        if (partItem != null)
        {
            OnTrigger(partItem.car);
        }
    }
    public override void Restart()
    {
        base.Restart();
        isTrigger = false;
    }
}
