// Plain stand-in for Unity's touch input module: the host's pointer press, drag, release and click,
// routed to the handlers as Unity's StandaloneInputModule does with ExecuteEvents.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static PointerEventData sPointer;
        static GameObject sOver;
        static bool sResetHooked;

        /// <summary>The object under the pressed pointer, or null.</summary>
        public static GameObject PointerOver => sOver ? sOver : null;

        /// <summary>Presses the pointer on target at a screen point: enter, down, potential drag.
        /// An inactive target, or one under a CanvasGroup that blocks no raycasts, is not hit.</summary>
        public static void PointerDown(GameObject target, Vector2 screenPos)
        {
            if (!sResetHooked) { sResetHooked = true; ResetHooks += () => { sPointer = null; sOver = null; }; }
            if (sPointer != null) PointerUp();
            if (!Hittable(target)) return;
            sOver = target;
            var e = sPointer = new PointerEventData(EventSystem.current)
            {
                position = screenPos, pressPosition = screenPos, eligibleForClick = true,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = screenPos },
            };
            e.pointerPressRaycast = e.pointerCurrentRaycast;
            e.pointerEnter = target;
            for (Transform t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler);
            e.pointerPress = ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            e.rawPointerPress = target;
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag != null) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.initializePotentialDrag);
        }

        /// <summary>Moves the pressed pointer; the drag begins once it is EventSystem.pixelDragThreshold
        /// pixels from the press point (when useDragThreshold is on), then each move sends drag.</summary>
        public static void Drag(Vector2 screenPos)
        {
            PointerEventData e = sPointer;
            if (e == null) return;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = PointerOver, screenPosition = screenPos };
            float threshold = e.useDragThreshold ? (EventSystem.current ? EventSystem.current.pixelDragThreshold : 10) : 0;
            Vector2 fromPress = screenPos - e.pressPosition;
            if (e.pointerDrag != null && !e.dragging && fromPress.sqrMagnitude >= threshold * threshold)
            {
                // A finger moving there passes the threshold point first: the drag begins there.
                Vector2 at = e.pressPosition + fromPress.normalized * threshold;
                e.delta = at - e.position;
                e.position = at;
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                e.dragging = true;
            }
            e.delta = screenPos - e.position;
            e.position = screenPos;
            if (!e.dragging) return;
            if (e.pointerPress != e.pointerDrag)
            {
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                e.eligibleForClick = false;
                e.pointerPress = null;
                e.rawPointerPress = null;
            }
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        /// <summary>Releases the pointer: up, click (when still eligible on the pressed object), drop,
        /// end drag and exit.</summary>
        public static void PointerUp()
        {
            PointerEventData e = sPointer;
            if (e == null) return;
            sPointer = null;
            e.delta = Vector2.zero;
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(PointerOver);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
            if (e.pointerDrag != null && e.dragging) ExecuteEvents.ExecuteHierarchy(PointerOver, e, ExecuteEvents.dropHandler);
            e.eligibleForClick = false;
            e.pointerPress = null;
            e.rawPointerPress = null;
            if (e.pointerDrag != null && e.dragging) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
            e.dragging = false;
            e.pointerDrag = null;
            ExecuteEvents.ExecuteHierarchy(e.pointerEnter, e, ExecuteEvents.pointerExitHandler);
            e.pointerEnter = null;
            sOver = null;
        }

        /// <summary>A press and release on target at the screen centre: a Button fires onClick, a Toggle flips.</summary>
        public static void Click(GameObject target)
        {
            PointerDown(target, new Vector2(Screen.width / 2f, Screen.height / 2f));
            PointerUp();
        }

        static bool Hittable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.blocksRaycasts) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }
}
