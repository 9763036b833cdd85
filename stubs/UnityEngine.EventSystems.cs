// Stand-in for Unity's event system (UnityEngine.EventSystems): the UI object under the pointer is the one EngineHost.PointerOverUI names; EngineHost feeds the input module each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static readonly List<(GameObject, System.Type)> running = new List<(GameObject, System.Type)>();

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        // Calls functor on each active component of target that implements T; a handler that passes
        // the same event back to its own object is not called again.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (!target || running.Exists(r => ReferenceEquals(r.Item1, target) && r.Item2 == typeof(T)))
            {
                return false;
            }
            running.Add((target, typeof(T)));
            bool handled = false;
            try
            {
                foreach (T handler in target.GetComponents<T>())
                {
                    if (handler is Behaviour b && (!b || !b.gameObject.activeInHierarchy))
                    {
                        continue;
                    }
                    handled = true;
                    functor(handler, eventData);
                }
            }
            finally
            {
                running.RemoveAt(running.Count - 1);
            }
            return handled;
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // At most one result is returned, the object named by EngineHost.PointerOverUI. No
            // raycasters are asked, as they are in Unity.
            raycastResults.Clear();
            GameObject over = EngineHost.PointerOverUI;
            if (over)
            {
                raycastResults.Add(new RaycastResult { gameObject = over });
            }
        }

        private void Awake()
        {
            current = this;
        }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }
        }
    }

    // Each frame: ProcessMove with the pointer; a press sends pointer-down to the object under it, a release
    // sends pointer-up to the pressed object and a click when the pointer is still over it.
    public abstract class BaseInputModule : MonoBehaviour
    {
        private GameObject pressed;

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
        }

        protected GameObject GetCurrentFocusedGameObject() => EngineHost.PointerOverUI;

        internal void Process(bool down, bool up)
        {
            GameObject over = EngineHost.PointerOverUI;
            var data = new PointerEventData(EventSystem.current)
            {
                pointerCurrentRaycast = new RaycastResult { gameObject = over },
            };
            ProcessMove(data);
            if (down)
            {
                pressed = over;
                // Only the object itself receives pointer events here. Unity's input module also
                // searches up its parents for a handler.
                ExecuteEvents.Execute(over, data, ExecuteEvents.pointerDownHandler);
            }
            if (up)
            {
                GameObject target = pressed;
                pressed = null;
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
                if (target && target == over)
                {
                    ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
                }
            }
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
