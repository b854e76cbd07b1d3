/*
 * Drives a star-rating Animator through its "starcount" integer parameter, which SetStarCount,
 * PopupStarCount and ResetStar write, and fades an Image's alpha with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarControl : MonoBehaviour
{
    public int MaxStatCount = 3;
    public bool StartShow = true;//开始的时候是不是显示
    public bool NeedPlayTween = false;
    public bool IsPlaySound_a = false;
    public bool IsPlaySound_b = false;

    Animator MainAnimator;

    void Awake()
    {
        MainAnimator = gameObject.GetComponent<Animator>();
        gameObject.SetActive(StartShow);
    }

    public void SetStarCount(int count)
    {
        MainAnimator.SetInteger("starcount", count);
    }

    public void PlaySound_A()
    {
        if (!IsPlaySound_a)
            return;
    }

    public void PlaySound_B()
    {
        if (!IsPlaySound_b)
            return;
    }

    public void ResetStar()
    {
        MainAnimator.SetInteger("starcount", 0);
        MainAnimator.Play("star_00");
    }

    public void PopupStarCount(int count)
    {
        // Only raises the count: a request at or below the current value is ignored. Raising to 1
        // also restarts "star_00".
        if (MainAnimator.GetInteger("starcount") >= count)
            return;

        if (count == 1)
        {
            MainAnimator.SetInteger("starcount", count);
            MainAnimator.Play("star_00");
        }
        else if(count > 1)
        {
            MainAnimator.SetInteger("starcount", count);
        }
    }

    public void FadeIn(Image img, float from, float to, float duration = 1f, float delay = 0f)
    {
        // Fades are tagged with the image's GameObject instance ID, so killing that ID first stops
        // any running fade on the same image.
        DOTween.Kill(img.gameObject.GetInstanceID(), false);
        DOTween.To(
            () => from,
            (a) => img.canvasRenderer.SetAlpha(a),
            to, duration)
            .SetId(img.gameObject.GetInstanceID())
            .SetEase(Ease.Linear)
            .SetDelay(delay);
    }

    int starcount;
    void Update()
    {
        if(Input.GetKeyDown("p"))
        {
            
        }
        if (Input.GetKeyDown("u"))
        {
            // The U key bumps a separate counter starting at 0, not the Animator's current value.
            starcount += 1;
            MainAnimator.SetInteger("starcount", starcount);
        }
    }
}
