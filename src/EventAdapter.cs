/*
 * Relays Unity trigger-enter callbacks to subscribers, passing this object and the entering
 * collider.
 */
using UnityEngine;
using System;

public class EventAdapter: MonoBehaviour
{
    public Action<GameObject, Collider> OnTriggerEnterEvent;
    private void OnTriggerEnter(Collider other)
    {
        OnTriggerEnterEvent?.Invoke(gameObject, other);
    }
}
