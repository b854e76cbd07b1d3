/*
 * Opens pooled UI panels and closes them through EffectWidget animations. While an animation runs,
 * it shows the "ScreenMask" object found under "UICanva", with a countdown that ticks every 0.05 s
 * until the mask is hidden again. Both Create and ClosePanel pass their animation length to
 * ShowScreenMaskTime. Overlapping calls keep whichever remaining time is longer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class PanelManager : Singleton<PanelManager>
{
    private GameObject mScreenMask;

    public enum OpenType
    {
        None,

        CutScreen,
        MoveInForUp,
        MoveInForDown,
        FadeIn,
        Popup,
        Animator
    }

    public enum CloseType
    {
        None,

        BlankCutScreenDestroy,
        FadeOutAndDestroy,
        MoveOutToDownAndDestroy,
        MoveOutToUpAndDestroy,
        Animator
    }


    /// <summary>
    /// Takes a pooled object under parent and moves it to the last sibling so it draws on top,
    /// adding T if the object lacks it. The callback runs before the open animation so setup is
    /// done before any tween starts. OpenType.None plays no animation but still shows the mask for
    /// duration.
    /// </summary>
    public T Create<T>(string path, GameObject parent, ED_1Param<T> callback = null, 
        PanelManager.OpenType type = OpenType.None,
        float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> tweencallback = null,
        float delay = 0f)
        where T : EffectWidget
    {
        T item;

        GameObject go = Singleton<PoolManager>.Instance.CreatePool(path, parent.transform);
        go.GetComponent<RectTransform>().SetAsLastSibling();
        item = go.GetComponent<T>();
        if (item == null)
        {
            item = go.AddComponent<T>();
        }
        if (callback != null)
        {
            callback(item);
        }

        float durationShow = duration;
        switch (type)
        {
            case OpenType.CutScreen:
                item.BlankCutScreenIn<T>(duration,ease, tweencallback, duration);
                break;
            case OpenType.MoveInForUp:
                item.MoveInForUp<T>(duration, ease, tweencallback, delay);
                break;
            case OpenType.MoveInForDown:
                item.MoveInForDown<T>(duration, ease, tweencallback, delay);
                break;
            case OpenType.FadeIn:
                item.FadeIn<T>(duration, ease, tweencallback, delay);
                break;
            case OpenType.Popup:
                item.Popup<T>(duration, ease, tweencallback, delay);
                break;
            case OpenType.Animator:
                // The length returned by the animator call replaces duration as the mask time.
                durationShow = item.OpenForAnimation<T>("open", duration, tweencallback);
                break;
        }
        ShowScreenMaskTime(durationShow);
        return item;
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    // 面板管理
    void Awake()
    {
        GameObject canva = GameObject.Find("UICanva");
        // Finds the mask once at startup. The later lookups repeat this search when the reference
        // is null.
        this.mScreenMask = MTUtils.FindGameObjectByNameInAllChildren(canva, "ScreenMask");
    }
    private float screenMaskTime = 0;
    /// <summary>
    /// While a countdown is already running, a shorter time is ignored and a longer one replaces
    /// what remains: with 0.2 s left, 0.5 sets it to 0.5 and 0.1 leaves it at 0.2. Otherwise it
    /// stores the time, shows the mask and starts ticking at once.
    /// </summary>
    public void ShowScreenMaskTime(float time)
    {
        if (this.IsInvoking("UpdateScreenMaskTime"))
        {
            if (time < screenMaskTime)
            {
                return;
            }
            else
            {
                screenMaskTime = time;
                return;
            }
        }
        else
        {
            screenMaskTime = time;
        }
        if (this.mScreenMask == null)
        {
            GameObject canva = GameObject.Find("UICanva");
            this.mScreenMask = MTUtils.FindGameObjectByNameInAllChildren(canva, "ScreenMask");
        }
        if (mScreenMask)
        {
            this.mScreenMask.SetActive(true);
        }
        this.InvokeRepeating("UpdateScreenMaskTime", 0, 0.05f);
    }
    /// <summary>
    /// Subtracts 0.05 on each tick, so 0.3 takes about six ticks. At zero or below it hides the
    /// mask and stops the repetition.
    /// </summary>
    void UpdateScreenMaskTime()
    {
        this.screenMaskTime -= 0.05f;
        if (this.screenMaskTime <= 0f)
        {
            if (this.mScreenMask == null)
            {
                GameObject canva = GameObject.Find("UICanva");
                this.mScreenMask = MTUtils.FindGameObjectByNameInAllChildren(canva, "ScreenMask");
            }
            if (mScreenMask)
            {
                this.mScreenMask.SetActive(false);
            }
            this.CancelInvoke("UpdateScreenMaskTime");
        }
    }

    /// <summary>
    /// CloseType.None destroys the widget at once, yet the mask is still shown for duration.
    /// FadeOutAndDestroy is called without the delay argument.
    /// </summary>
    public void ClosePanel(EffectWidget t, CloseType type = CloseType.None, ED_Void tweencallback = null,
        float duration = 0.3f, Ease ease = Ease.Linear, float delay = 0f)
    {
        float durationShow = duration;
        switch (type)
        {
            case CloseType.None:
                t.DirectDestroy();
                break;
            case CloseType.BlankCutScreenDestroy:
                t.BlankCutScreenDestroy(tweencallback, duration, ease, delay);
                break;
            case CloseType.MoveOutToUpAndDestroy:
                t.MoveOutToUpAndDestroy(tweencallback, duration, ease, delay);
                break;
            case CloseType.MoveOutToDownAndDestroy:
                t.MoveOutToDownAndDestroy(tweencallback, duration, ease, delay);
                break;
            case CloseType.FadeOutAndDestroy:
                t.FadeOutAndDestroy(tweencallback, duration, ease);
                break;
            case CloseType.Animator:
                durationShow = t.CloseForAnimation("close", duration, tweencallback);
                break;
        }
        ShowScreenMaskTime(durationShow);
    }
}
