/*
 * Loading screen that starts transparent, fades a white Image in over 0.3 s, then fades it back
 * out.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingSceneFade : LoadingScene
{
    private Image image;
    protected override void Init()
    {
        image = MTUtils.FindComponent<Image>(gameObject, "Image");
        image.color = new Color(1, 1, 1, 0);
    }

    protected override void Enter(Action callback)
    {
        // SetUpdate(true) keeps the fade running when Time.timeScale is zero, and the next step
        // starts only when the fade completes.
        DOTween.To(() => image.color, c => image.color = c, Color.white, 0.3f)
            .SetUpdate(true)
            .OnComplete(() => { callback(); });
    }

    protected override void Exit(Action callback)
    {
        DOTween.To(() => image.color, c => image.color = c, new Color(1, 1, 1, 0), 0.3f)
            .SetUpdate(true)
            .OnComplete(() => { callback(); });
    }
}
