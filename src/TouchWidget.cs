/*
 * Turns a touch drag on this widget into a virtual sight point. The point starts at the screen
 * center, moves by the pointer's deltas and is clamped to a box set by CamareMaxAngle. Pointer
 * events update the point and a normalized Angle. While the pointer is pressed, FixedUpdate passes
 * Angle to OnUpdatePointer each step. The virtual OnTouch hooks receive the point in screen and
 * local UI coordinates for subclasses to use.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class TouchWidget : EffectWidget, IPointerDownHandler,IEventSystemHandler, IPointerUpHandler, IDragHandler
{
    public bool IsBeginPointerForCenter = true;
    public bool b_CanTouch = true;
    public bool b_NeedVibrateEffect;
    /// <summary>
    /// Fractions of half the screen: x is left and z right of the width, y is up and w down of the
    /// height. Together they set the clamp box and the scale of Angle.
    /// </summary>
    public Vector4 CamareMaxAngle;
    public bool b_CanDrag = false;

    private bool IsMoustDown;
    private Vector2 StartScreenPoint;
    private Vector2 OldScreenPoint;
    private Vector2 ScreenCenter;
    private Vector2 Angle;
    /// <summary>
    /// Clamp box in screen pixels: x is the horizontal minimum, y the horizontal maximum, z the
    /// vertical maximum and w the vertical minimum.
    /// </summary>
    public Vector4 MaxScreenSize;
    Canvas TheCanvas;
    RectTransform rectTransform;
    float offect_x;
    float offect_y;
    float offect_z;
    float offect_w;

    protected override void SuperOnAwake() {
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        rectTransform = this.GetComponent<RectTransform>();
        ScreenCenter = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        StartScreenPoint = ScreenCenter;
    }

    protected override void SuperOnStart() {

        // With a 1000x600 screen and every component at 0.5, offect x and z are 250 and y and w
        // are 150. The box is then x 250..750 and y 150..450 around the center (500, 300).
        offect_x = Screen.width * CamareMaxAngle.x * 0.5f;
        offect_y = Screen.height * CamareMaxAngle.y * 0.5f;
        offect_z = Screen.width * CamareMaxAngle.z * 0.5f;
        offect_w = Screen.height * CamareMaxAngle.w * 0.5f;

        MaxScreenSize.x = ScreenCenter.x - offect_x;
        MaxScreenSize.y = ScreenCenter.x + offect_z;
        MaxScreenSize.z = ScreenCenter.y + offect_y;
        MaxScreenSize.w = ScreenCenter.y - offect_w;
    }

    void FixedUpdate() {
        // The limits are rebuilt every step from CamareMaxAngle and the current screen size,
        // measured from the center stored in SuperOnAwake.
        SuperOnStart();
        if (!b_CanTouch) { return; }
        if (IsMoustDown) {
            OnUpdatePointer(Angle, PositionConvert(rectTransform, StartScreenPoint));
        }
    }

    public void OnPointerDown(PointerEventData t) {
        if (!b_CanTouch) { return; }

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(t, list);
        // The press counts only when the raycast finds exactly one hit.
        if (list.Count == 1) {
            IsMoustDown = true;
            if (b_NeedVibrateEffect) {
                SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            }

            // When true, each press restarts the sight at the center; otherwise it continues from
            // where the last drag left it. In both cases the press position becomes the drag
            // baseline.
            if (IsBeginPointerForCenter) {
                StartScreenPoint = ScreenCenter;
                OldScreenPoint = t.position;
            } else {
                OldScreenPoint = t.position;
            }
            OnTouchDown(StartScreenPoint, PositionConvert(rectTransform, StartScreenPoint));
        }
    }

    public void OnDrag(PointerEventData t) {
        if (!b_CanTouch) { return; }
        if (!b_CanDrag) {
            // The baseline keeps tracking the pointer while dragging is disabled, so enabling it
            // later does not make the sight jump.
            OldScreenPoint = t.position;
            return;
        }
        Vector2 movePos = t.position - OldScreenPoint;
        StartScreenPoint += movePos;
        OldScreenPoint = t.position;

        if (StartScreenPoint.x < MaxScreenSize.x) {
            StartScreenPoint.x = MaxScreenSize.x;
        } else if (StartScreenPoint.x > MaxScreenSize.y) {
            StartScreenPoint.x = MaxScreenSize.y;
        }

        if (StartScreenPoint.y > MaxScreenSize.z) {
            StartScreenPoint.y = MaxScreenSize.z;
        } else if (StartScreenPoint.y < MaxScreenSize.w) {
            StartScreenPoint.y = MaxScreenSize.w;
        }


        // Divides the offset by the box width and doubles it. In the example above, x 750 gives
        // (250/500)*2 = 1 and y 450 gives -1, so a symmetric box maps to -1..1 with y flipped.
        Angle.x = ((StartScreenPoint.x - ScreenCenter.x) / (offect_x+ offect_z)) * 2;
        Angle.y = -((StartScreenPoint.y - ScreenCenter.y) / (offect_y + offect_w)) * 2;
        OnTouchDrag(PositionConvert(rectTransform, StartScreenPoint));
    }

    public void OnPointerUp(PointerEventData eventData) {
        // A release counts only after a press that counted.
        if (!b_CanTouch || !IsMoustDown) { return; }
        IsMoustDown = false;
        OnTouchUp(StartScreenPoint, PositionConvert(rectTransform, StartScreenPoint));
    }
    public void ResetSights() {
        Angle = Vector2.zero;
        StartScreenPoint = ScreenCenter;
        OldScreenPoint = ScreenCenter;
    }

    public Vector2 PositionConvert(RectTransform rectTran, Vector2 pos) {
        if (!TheCanvas) {
            TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTran, pos, TheCanvas.worldCamera, out localPos);
        return localPos;
    }

    /// <summary>
    /// Empty hooks for subclasses to override.
    /// </summary>
    public virtual void OnTouchDown(Vector2 position, Vector2 uiPos) { }
    public virtual void OnTouchDrag(Vector2 uiPos) { }
    public virtual void OnTouchUp(Vector2 position, Vector2 uiPos) { }
    public virtual void OnUpdatePointer(Vector2 position, Vector2 uiPos) { }

}
