/*
 * Input module that, on each pointer move, records the object the pointer's raycast currently hits
 * and exposes it for other code to read.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class MyInputModule : StandaloneInputModule {

    public GameObject currentPointGameObject { get; private set; }

    public GameObject GetCurrentPointGameobject()
    {
        return base.GetCurrentFocusedGameObject();
    }

    protected override void ProcessMove(PointerEventData pointerEvent)
    {
        base.ProcessMove(pointerEvent);

        currentPointGameObject = pointerEvent.pointerCurrentRaycast.gameObject;
    }

}
