/*
 * Plays a gold reward effect: Awake hooks the goldParticle child's play-end event to ED_OnPlayEnd;
 * Start flies particles from StartPoint to the gold icon and, unless b_LargeNumber is set, tweens
 * a count up to GoldCount.
 */
using UnityEngine;
using DG.Tweening;

public class GoldFlyPanel : EffectWidget
{
    public int GoldCount = 0;

    public bool b_LargeNumber = false;

    public Vector3 StartPoint = Vector3.zero;

    public ED_Void ED_OnPlayEnd;
    ParticleSystemTarget goldParticleGo;
    protected override void SuperOnAwake()
    {
        goldParticleGo = MTUtils.FindComponent<ParticleSystemTarget>(gameObject, "goldParticle");
        goldParticleGo.ED_OnPlayEnd += OnPlayEnd;
    }

    protected override void SuperOnStart()
    {
        Singleton<TimerManager>.Instance.DoTime(5f, DirectDestroy);
        // Skipped without an icon, because GoldFly targets the icon's transform.
        if (CurrencyGold.Instance.sp_Icon != null)
            GoldFly();

        if (!b_LargeNumber)
        {
            Add();
        }
    }

    void Add()
    {
        int lastgold = 0;
        // Counts from 0 to GoldCount linearly over one second after a one-second delay, storing
        // each new integer in lastgold.
        DOTween.To(() => { return 0; },
            (a) => {
                if (a != lastgold)
                {
                    lastgold = a;
                }
            },
            GoldCount,
            1.0f).SetEase(Ease.Linear).SetDelay(1.0f);
    }



    void GoldFly()
    {
        
        goldParticleGo.Play(StartPoint, CurrencyGold.Instance.sp_Icon.transform, GoldCount);

        var o = new GameObject();
        // Kept under the panel, so it goes when the panel is destroyed.
        o.transform.parent = transform;
        o.transform.position = CurrencyGold.Instance.sp_Icon.transform.position;
    }

    void OnPlayEnd()
    {
        // Null when nothing has subscribed.
        if (ED_OnPlayEnd != null)
            ED_OnPlayEnd();
    }
}
