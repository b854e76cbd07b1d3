/*
 * Shows a progress value on a filled Image and an optional percent label, and can animate the
 * value toward a target over a time proportional to the distance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UGUISlider : MonoBehaviour
{
    public Image FillRect;             // 进度条
    public Text tx_Progress;           // 进度条控制文本
    public Image.FillMethod fillMethod = Image.FillMethod.Horizontal;
    public float MaxValue = 1;

    public float TweenSpeed = 3;
    private float progress = 1;       //当前进度条百分比值
    public float Value
    {
        get
        {
            return progress;
        }

        set
        {
            progress = value;
            // Only the upper bound is clamped: with MaxValue 2, setting 3 stores 2 and fills the
            // bar fully.
            if (progress > MaxValue)
            {
                progress = MaxValue;
            }
            // Progress is scaled by any positive MaxValue; with none it is used as the fill amount
            // directly.
            if (MaxValue > 0)
            {
                FillRect.fillAmount = progress / MaxValue;
            }
            else
            {
                FillRect.fillAmount = progress;
            }
            if (tx_Progress != null)
            {
                tx_Progress.text = (int)(FillRect.fillAmount * 100) + "%";
            }
        }
    }

    [ContextMenu("手动初始化")]
    void Start()
    {
        // fillAmount only takes effect on Filled images, and reassigning Value applies the stored
        // progress.
        FillRect.type = Image.Type.Filled;
        if (FillRect.fillMethod != fillMethod)
        {
            FillRect.fillMethod = fillMethod;
        }
        Value = progress;
    }

    public void TweenAdd(float value, ED_Void callback = null)
    {
        // Stops an earlier TweenAdd without firing its callback, matched through the SetId below.
        DOTween.Kill(this, false);
        // Duration is distance times TweenSpeed, so going from 0.2 to 0.8 with speed 3 takes 1.8
        // s.
        DOTween.To(() => Value, t =>
        {
            // Skips steps that would move Value back against the direction of travel toward the
            // target.
            if (Value < value)
            {
                if (Value > t)
                {
                    return;
                }
            }
            else if (Value > value)
            {
                if (Value < t)
                {
                    return;
                }
            }
            Value = t;
        }, value, Mathf.Abs(value - Value) * TweenSpeed)
        .OnComplete(() =>
        {
            callback?.Invoke();
        })
        .SetId(this)
        .SetEase(Ease.Linear);
    }
}
