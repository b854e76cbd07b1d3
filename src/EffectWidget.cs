/*
 * Base class for UI panels that supplies enter and exit effects: slides, fades, a popup scale,
 * Animator clips and a shared full-screen cut-screen fade. Awake finds the root "Canvas", makes
 * sure a CanvasGroup exists, centers the panel and adds a UGUIAnimationEvent when an Animator is
 * present. It then calls the subclass hook. Most tweens use the CanvasGroup as their id, so
 * starting one effect kills the earlier one; the cut-screen fades use the GameObject instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class EffectWidget : MonoBehaviour
{

    protected abstract void SuperOnAwake();
    protected abstract void SuperOnStart();
    protected CanvasGroup mCanvasGroup;
    /// <summary>
    /// Holds the root canvas RectTransform; its sizeDelta.y, the canvas height, is the distance
    /// panels slide on and off screen.
    /// </summary>
    protected RectTransform mCanvasScaler;
    /// <summary>
    /// Found under the canvas by the name "CutScreen" and shared by every widget for full-screen
    /// fades.
    /// </summary>
    CanvasGroup mCutScreen;

    //动画
    Animator mAnimator;
    UGUIAnimationEvent mUGUIAnimationEvent;

    void Awake()
    {
        mCanvasScaler = GameObject.Find("Canvas").GetComponent<RectTransform>();
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        mCutScreen = MTUtils.FindComponent<CanvasGroup>(mCanvasScaler.gameObject, "CutScreen");
        if (mCanvasGroup == null)
        {
            // The fade and raycast helpers all go through mCanvasGroup, so one is added when
            // missing.
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        this.gameObject.transform.localPosition = new Vector2(0, 0);

        // 动画相关
        mAnimator = gameObject.GetComponent<Animator>();
        if (mAnimator != null)
        {
            mUGUIAnimationEvent = gameObject.GetComponent<UGUIAnimationEvent>();
            if (mUGUIAnimationEvent == null)
            {
                mUGUIAnimationEvent = gameObject.AddComponent<UGUIAnimationEvent>();
            }
        }

        // Runs last, so the subclass hook can already use mCanvasGroup and mCanvasScaler.
        SuperOnAwake();
    }

    void Start()
    {
        SuperOnStart();
    }

    public void PlaceToSide(int StartPos = 0)
    {
        // StartPos counts canvas heights: 1 is one screen above, -1 one screen below, 0 centered.
        // With a height of 1920, PlaceToSide(1) sets y to 1920.
        this.gameObject.transform.localPosition = new Vector2(0, (StartPos) * mCanvasScaler.sizeDelta.y);
    }

    public void SetBlocksRaycasts(bool isOpen)
    {
        mCanvasGroup.blocksRaycasts = isOpen;
    }

    #region 动画效果



    /// <summary>
    /// With an Animator and a callback, registers an event at the given fraction of clip clipname
    /// and returns the delay from AddAnimatorEvent. The callback removes its own event, so it runs
    /// once. Otherwise percent is returned unchanged.
    /// </summary>
    public float OpenForAnimation<T>(string clipname = "open", float percent = 1, ED_1Param<T> callback = null) where T : EffectWidget
    {// 执行动画播放
        float delayTime = percent;
        if (mAnimator)
        {// 动画存在时
            if (null != callback)
            {
                ED_Void CallBack = () =>
                {

                    callback?.Invoke(this as T);
                    // 清理动画回调
                    mUGUIAnimationEvent.RemoveAnimatorEvent(clipname, clipname);
                };
                delayTime = mUGUIAnimationEvent.AddAnimatorEvent(clipname, clipname, CallBack, percent, UGUIAnimationEvent.TimeAdd.Percent);
            }

            // 播放规定动画

            mAnimator.SetTrigger(clipname);
        }
        return delayTime;
    }
    /// <summary>
    /// Unlike the open path, the event is always registered, and after the caller's callback it
    /// destroys the GameObject. With no Animator nothing is destroyed.
    /// </summary>
    public float CloseForAnimation(string clipname = "close", float percent = 1, ED_Void callback = null)
    {
        // 执行动画播放
        float delayTime = percent;
        if (mAnimator)
        {// 动画存在时
            ED_Void CallBack = () =>
            {
                callback?.Invoke();
                // 清理动画回调
                mUGUIAnimationEvent.RemoveAnimatorEvent(clipname, clipname);
                GameObject.Destroy(this.gameObject);
            };
            delayTime = mUGUIAnimationEvent.AddAnimatorEvent(clipname, clipname, CallBack, percent, UGUIAnimationEvent.TimeAdd.Percent);
            // 播放规定动画
            mAnimator.SetTrigger(clipname);
        }
        return delayTime;
    }

    public void MoveInForUp<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        // Starts one canvas height above and slides to center; killing tweens with this id first
        // stops an earlier effect from fighting the move.
        PlaceToSide(1);

        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).SetEase(ease).OnComplete(() =>
        {
            callback?.Invoke(this as T);
        }).SetId(mCanvasGroup).SetDelay(delay);
    }

    public void FadeIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        // Alpha is forced to 0 so the fade always starts invisible. SetUpdate(true) runs it on
        // unscaled time, so it still plays while Time.timeScale is 0.
        mCanvasGroup.alpha = 0;
        DOTween.Kill(mCanvasGroup);
         DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 1, duration)
            .SetId(mCanvasGroup)
            .SetEase(ease)
            .SetUpdate(true)
            .OnComplete(() => callback?.Invoke(this as T))
            .SetDelay(delay);
    }

    public void MoveInForDown<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        PlaceToSide(-1);
        DOTween.Kill(mCanvasGroup);

        this.gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).SetEase(ease).OnComplete(() =>
        {
            callback?.Invoke(this as T);
        }).SetId(mCanvasGroup).SetDelay(delay);
    }

    public void MoveOutToUpAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f)
    {
       
        // Input is blocked at once so the leaving panel can't be clicked. x is kept and only y
        // moves.
        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(this.gameObject.transform.localPosition.x, mCanvasScaler.sizeDelta.y), duration).SetEase(ease).OnComplete(() =>
        {
            callback?.Invoke();
            GameObject.Destroy(this.gameObject);
        }).SetId(mCanvasGroup).SetDelay(delay);




    }


    public void MoveOutToDownAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f)
    {

        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(this.gameObject.transform.localPosition.x, -mCanvasScaler.sizeDelta.y), duration).SetEase(ease).OnComplete(() =>
        {
            callback?.Invoke();
            GameObject.Destroy(this.gameObject);
        }).SetId(mCanvasGroup).SetDelay(delay);
    }


    public void DirectDestroy()
    {
        // A destroyed GameObject tests false, so a repeated call does nothing.
        if (this.gameObject)
        {
            GameObject.Destroy(this.gameObject);//直接移除界面
        }


    }
    public void FadeOutAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear)
    {
        SetBlocksRaycasts(false);
        // Resetting alpha to 1 makes the fade always span the full duration.
        mCanvasGroup.alpha = 1f;

        DOTween.Kill(mCanvasGroup);
        DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 0f, duration)
            .SetId(mCanvasGroup)
            .SetEase(ease)
            .OnComplete(() =>
            {
                callback?.Invoke();
                if (this.gameObject)
                {
                    GameObject.Destroy(this.gameObject);//事后移除界面
                }
            });
    }

    public void BlankCutScreenDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear, float delay = 0f)
    {
        SetBlocksRaycasts(false);
        // Fades the shared cut screen to opaque and then destroys this widget behind it. The cut
        // screen stays active and opaque for the next widget's BlankCutScreenIn to reveal.
        mCutScreen.alpha = 0;
        mCutScreen.gameObject.SetActive(true);
        DOTween.Kill(this.gameObject);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 1f, duration)
            .SetId(this.gameObject)
            .SetDelay(delay)
            .SetEase(ease)
            .OnComplete(() =>
            {
                callback?.Invoke();
                if (this.gameObject)
                {
                    GameObject.Destroy(this.gameObject);//事后移除界面
                }
            });
    }

    public void BlankCutScreenIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        // Starts opaque and fades out, deactivating the cut screen once it is clear.
        mCutScreen.alpha = 1f;
        DOTween.Kill(this.gameObject);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 0f, duration)
            .SetId(this.gameObject)
            .SetEase(ease)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                mCutScreen.gameObject.SetActive(false);
                callback?.Invoke(this as T);
            });
    }

    public void Popup<T>(float duration = 0.06f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {

        // Jumps to 1.1, grows to 1.2 over 0.07 s, then settles to 1 over 0.1 s before the
        // callback.
        this.gameObject.transform.localScale = Vector3.one * 1.1f;

        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOScale(Vector3.one * 1.2f, 0.07f).SetEase(ease).OnComplete(() =>
        {
            this.gameObject.transform.DOScale(Vector3.one, 0.1f).SetEase(ease).OnComplete(() =>
            {
                callback?.Invoke(this as T);
            });

        }).SetId(mCanvasGroup).SetDelay(delay);
    }


    #endregion



}
