/*
 * Scrolls a RawImage's texture by shifting its uvRect offset each frame and recomputing the
 * tiling. With NeedSelfAdaption the tiling is the rect size divided by the texture size. Otherwise
 * the width is a tenth of sizeDelta.x and the height is 1. Start applies the tiling once without
 * moving the offset.
 */
using UnityEngine;
using UnityEngine.UI;
public class RawImageMove : MonoBehaviour
{
    public float HorizontalSpeed;
    public float VerticalSpeed = 5;
    private RawImage mRawImage;
    public bool NeedMoveUV = true;

    private RectTransform mRectTran;

    public bool NeedSelfAdaption;

    float width ;
    float heigth ;

    void Start()
    {
        mRawImage = gameObject.GetComponent<RawImage>();
        mRectTran = gameObject.GetComponent<RectTransform>();
        if (NeedSelfAdaption)
        {
             // A 512-wide rect over a 256-wide texture gives a tiling width of 2, so the texture
             // repeats twice.
             width = mRectTran.rect.width / mRawImage.mainTexture.width;
             heigth = mRectTran.rect.height / mRawImage.mainTexture.height;
        }
        else
        {
             // Without adaption the tiling is a tenth of the rect's sizeDelta width, as in Update.
             width = mRectTran.sizeDelta.x / 10f;
             heigth = 1;
        }
        
        mRawImage.uvRect = new Rect(mRawImage.uvRect.x, mRawImage.uvRect.y, width, heigth);
    }

    void Update()
    {
        if (NeedSelfAdaption)
        {
             width = mRectTran.rect.width / mRawImage.mainTexture.width;
             heigth = mRectTran.rect.height / mRawImage.mainTexture.height;
        }
        else
        {
             width = mRectTran.sizeDelta.x / 10f;
             heigth = 1;
        }
        if (NeedMoveUV)
        {
            // VerticalSpeed shifts the x offset and HorizontalSpeed the y offset. At 5 and a 0.02
            // s frame, x drops by 0.1.
            mRawImage.uvRect = new Rect(mRawImage.uvRect.x - Time.deltaTime * VerticalSpeed, mRawImage.uvRect.y - Time.deltaTime * HorizontalSpeed, width, heigth);
        }
    }
}
