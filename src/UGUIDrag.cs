/*
 * Lets a UI element be dragged by its anchored position and relays pointer events as C# delegates.
 * In Start it subscribes to the UGUIEvent on the same object. Every screen position is converted
 * into the local space of the parent rect, so moves and reported positions share the space the
 * element sits in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(UGUIEvent))]
public class UGUIDrag : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; each Start looks it up again.
    /// </summary>
    static Canvas TheCanvas;
    RectTransform RectSelf;
    UGUIEvent UIDrag;
    public bool isCanDrag = true;

    public ED_2Param<RectTransform, Vector2> Event_PointerDown;
    public ED_2Param<RectTransform, Vector2> Event_BeginDraging;
    public ED_2Param<RectTransform, Vector2> Event_Draging;
    public ED_3Param<RectTransform, Vector2, Vector2> Event_Draging3Param;
    public ED_2Param<RectTransform, Vector2> Event_DragEnd;
    public ED_1Param<RectTransform> Event_Click;

    /// <summary>
    /// Screen position of the last press, compared against the click position.
    /// </summary>
    Vector2 DownPos;
    Vector2 StartPos;
    void Start()
    {
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        RectSelf = gameObject.GetComponent<RectTransform>();
        UIDrag = gameObject.GetComponent<UGUIEvent>();
        UIDrag.onBeginDrag += BeginDragUI;
        UIDrag.onDrag += DragUI;
        // End-drag is wired to pointer up, so Event_DragEnd fires on every release, whether or not
        // a drag happened.
        UIDrag.onPointerUp += EndDragUI;
        UIDrag.onPointerDown += PointerDown;
        UIDrag.onPointerClick += PointerClick;
    }

    void PointerDown(PointerEventData t) {
        DownPos = t.position;
        if (Event_PointerDown != null) {

            Event_PointerDown(RectSelf, PositionConvert(transform, t.position));
        }
    }
    void PointerClick(PointerEventData t) {
        // A click is reported only when the release position equals the press position exactly, so
        // any movement in between suppresses it.
        if (t.position == DownPos)
        {
            if (Event_Click != null) {
                Event_Click(RectSelf);
            }
        }
    }
    void BeginDragUI(PointerEventData t) {
        StartPos = PositionConvert(transform, t.position);
        if (Event_BeginDraging != null)
        {
            Event_BeginDraging(RectSelf, PositionConvert(transform, t.position));
        }
    }
    void DragUI(PointerEventData t) {
        // The delta between successive drag points in parent space. For example, going from (10,
        // 20) to (15, 20) moves the element 5 to the right. StartPos is updated even when
        // isCanDrag is false.
        Vector2 delta = PositionConvert(transform, t.position) - StartPos;
        StartPos = PositionConvert(transform, t.position);
        if (isCanDrag) {
            RectSelf.anchoredPosition += delta;
        }

        if (Event_Draging3Param != null) {
            Event_Draging3Param(RectSelf, PositionConvert(transform, t.position),delta);
        }

        if (Event_Draging != null)
        {
            Event_Draging(RectSelf, PositionConvert(transform, t.position));
        }
    }
    void EndDragUI(PointerEventData t) {
        if (Event_DragEnd != null)
        {
            Event_DragEnd(RectSelf, PositionConvert(transform, t.position));
        }
    }

    public static Vector2 PositionConvert(Transform tran, Vector2 pos)
    {
        if (!TheCanvas)
        {
            TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos, TheCanvas.worldCamera, out localPos);
        return localPos;
    }
}
