/*
 * Touch-stick widget that subscribes to the begin-drag, drag and end-drag events of its required
 * UGUIEvent during Awake and logs each pointer position. On drag start it stores the press point
 * in the local space of this object's parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(UGUIEvent))]
public class EasyTouch : EffectWidget
{

    Canvas TheCanvas;
    public RectTransform Rect_Area;
    public RectTransform Rect_Rocker;
    UGUIEvent sUGUIEvent;

    Vector2 StartPos;

    protected override void SuperOnStart()
    {

    }

    protected override void SuperOnAwake()
    {
        InitUI();
    }


    void InitUI()
    {
        // The canvas is found by the object name "Canvas"; its worldCamera is needed for the
        // screen-to-local conversion, so this must run before any drag.
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        sUGUIEvent = this.gameObject.GetComponent<UGUIEvent>();
        sUGUIEvent.onBeginDrag += BeginDragUI;
        sUGUIEvent.onDrag += DragUI;
        sUGUIEvent.onEndDrag += EndDragUI;
    }

    void BeginDragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
          StartPos = PositionConvert(this.transform, t.position);


    }

    void DragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
    }

    void EndDragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
    }


    /// <summary>
    /// Maps a screen point into the rectangle of tran's parent through the canvas camera. For a
    /// Screen Space - Overlay canvas that camera is null, which is the value Unity expects in that
    /// mode.
    /// </summary>
    public Vector2 PositionConvert(Transform tran,Vector2 pos)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos, TheCanvas.worldCamera, out localPos);


        return localPos;



    }



}
