/*
 * Teleports a car that enters the trigger to objExit's position. When IsForWard is off, it also
 * turns the car around by negating its facing and velocity.
 */
using UnityEngine;

/// <summary>
/// 传送点
/// </summary>
public class ShuttleItem : TriggerItem
{
    public bool IsForWard = true;
    public GameObject objEnter;
    public GameObject objExit;
    bool isTriggered;
    protected override void OnTrigger(CarItem car)
    {
        base.OnTrigger(car);
        if (isTriggered)
        {
            return;
        }
        isTriggered = true;
        car.transform.position = objExit.transform.position;
        if (!IsForWard)
        {
            // Reversing negates both vectors, so a velocity of (0, 0, 5) becomes (0, 0, -5). The
            // car keeps its speed but travels the opposite way.
            car.transform.forward = -1 * car.transform.forward;
            Rigidbody rig = car.GetComponent<Rigidbody>();
            rig.velocity = -1 * rig.velocity;
        }
    }
    private void OnTriggerEnter(Collider other)
    {

        CarItem item = other.GetComponent<CarItem>();
        if (item)
        {
            OnTrigger(item);
            isTriggered = false;
        }
    }
    public override void Restart()
    {
        base.Restart();
        isTriggered = false;
    }
    protected override TriggerType GetTriggerType()
    {
        return TriggerType.Shuttle;
    }
}
