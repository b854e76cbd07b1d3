/*
 * Keeps a UI element over a world Transform. Each physics step it maps the target's viewport
 * position to canvas units and eases the anchored position toward it. It hides its children while
 * the target is inactive.
 */
using UnityEngine;

public class UGUIHUD : EffectWidget
{
    public Transform Tager;
    RectTransform Rect_HUDUI;
    RectTransform sCanvas;
    Vector2 ObjPos;

    protected override void SuperOnAwake() {
        Rect_HUDUI = gameObject.GetComponent<RectTransform>();
        sCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
    }

    protected override void SuperOnStart() {

    }




    void FixedUpdate()
    {
        if (Tager && Rect_HUDUI)
        {
            // A hidden target deactivates this object's children; they come back with the target.
            if (!Tager.gameObject.activeSelf) {
                for (int i = 0, iMax = transform.childCount; i < iMax; i++) {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            } else {
                for (int i = 0, iMax = transform.childCount; i < iMax; i++) {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
                HUDFollow(Tager);
            }
        }
    }

    public void HUDFollow(Transform tran)
    {
        // The viewport position runs 0..1 and is scaled by the Canvas size, so (0.5, 0.25) on a
        // 1920x1080 canvas gives (960, 270).
        ObjPos = Camera.main.WorldToViewportPoint(Tager.position);
        ObjPos.x *= sCanvas.sizeDelta.x;
        ObjPos.y *= sCanvas.sizeDelta.y;

        // Each step covers deltaTime*20 of the remaining gap, which is 40% with a 0.02 s step.
        Rect_HUDUI.anchoredPosition = Vector3.Lerp(Rect_HUDUI.anchoredPosition, ObjPos, Time.deltaTime * 20);
    }
}
