/*
 * Shows a waiting overlay that fades in and out. One instance at a time is tracked in a static
 * field; it is created from a prefab on the first Show and destroyed at the end of a fade-out.
 */
using UnityEngine;
using DG.Tweening;

public class WaittingDialog : MonoBehaviour
{
    private static WaittingDialog instance;

    CanvasGroup mCanvasGroup;

    public static void Show()
    {
        if (instance)
        {
            instance.FadeIn();
        }
        else
        {
            MTUtils.Instantiate("Prefabs/WaittingDialog").AddComponent<WaittingDialog>();
        }
    }

    public static void Hide()
    {
        if (instance)
        {
            instance.FadeOut();
        }
    }

    void Awake()
    {
        instance = this;

        mCanvasGroup = GetComponent<CanvasGroup>();
        mCanvasGroup.alpha = 0;

        FadeIn();
    }

    void OnDestroy()
    {
        instance = null;
        mCanvasGroup.DOKill();
    }

    void FadeIn()
    {
        // Killing running tweens first stops a pending fade-out from destroying the dialog after
        // Show was called again.
        mCanvasGroup.DOKill();
        // SetUpdate(true) runs the fade on unscaled time, so it still plays when Time.timeScale is
        // zero.
        mCanvasGroup.DOFade(1, 0.3f).SetUpdate(true);
    }

    void FadeOut()
    {
        mCanvasGroup.DOKill();
        mCanvasGroup.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
