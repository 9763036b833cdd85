/*
 * A one-shot trigger that fires when a car, a car part or an object named "LinePoint" enters it.
 * Firing replays the child DOTween animation from its start and sends "OnTrigger" to targetAni.
 * Restart rewinds that animation, sends "Restart" and re-arms the trigger.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class ButtonConstanItem : TriggerItem
{
    public DOTweenAnimation ani;
    public Action<string> targetAni;
    /// <summary>
    /// Set on the first firing; OnTriggerEnter ignores every later contact until Restart clears it.
    /// </summary>
    private bool isTriggered;

    protected override void OnTrigger(CarItem car)
    {
        base.OnTrigger(car);
        // The animation is looked up in children when it is not assigned in the inspector.
        if (!ani)
        {
            ani = GetComponentInChildren<DOTweenAnimation>();
        }
        if (ani)
        {
            ani.DORestart();
        }
        if (targetAni != null)
        {
            targetAni("OnTrigger");
        }
        isTriggered = true;
    }
    void OnTriggerEnter(Collider other)
    {
        if (isTriggered)
        {
            return;
        }
        CarItem car = other.GetComponent<CarItem>();
        if (car != null)
        {
            OnTrigger(car);
            return;
        }
        CarPartItem part = other.GetComponent<CarPartItem>();
        if (part)
        {
            OnTrigger(part.car);
        }
        if (other.name.Equals("LinePoint"))
        {
            print("LinePointerwe");
            OnTrigger(car);
        }
    }

    public override void Restart()
    {
        base.Restart();
        if (!ani)
        {
            ani = GetComponentInChildren<DOTweenAnimation>();
        }
        if (ani)
        {
            ani.DORewind();
        }
        if (targetAni != null)
        {
            targetAni("Restart");
        }
        isTriggered = false;
    }

    protected override TriggerType GetTriggerType()
    {
        return TriggerType.Button;
    }
}
