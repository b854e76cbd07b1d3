/*
 * Base for shootable characters. It tracks HP, shows an HP HUD, reacts to hits and runs the death
 * sequence. Damage arrives through DoImpactForce, which either plays a hit reaction or calls
 * CharacterDie once HP reaches zero, while DoExplode and HitDie go straight to death. Subclasses
 * override the CharacterDie overloads, and the one-shot ED_ callbacks let other code hook into
 * hits and death.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CharacterController : LoadDataTool {

    public bool b_HitOnShoting = false;
    public bool b_TestOnShoting = false;
    public bool b_Start = false;
    public bool b_IsDie = false;

    public float f_Hp = 100f;
    public float f_ImpulseMax = 5f;

    public Animator an_CharacterAn;

    public Transform tran_LiftPoint;

    public PropController prop_Pendant;
    public string str_EffectName = "";
    public string str_SoundName = "";
    public Rigidbody sRigidbody;

    public ED_Void_I ED_OnGoldFlyEnd = null;
    public ED_Void ED_OnDie = null;
    public ED_Void ED_OnTweenKill = null;
    public ED_Void ED_OnHit = null;

    private HPHUD sHPHUD = null; 

    protected virtual void Start () {

        // HP rises by 50 per step of (ChapterIndex - 1) / 3. Chapter 1 gives 50 + 0 * 50 = 50, and
        // chapter 4 gives 50 + 1 * 50 = 100.
        f_Hp = 50 + ((GameArchives.ChapterIndex - 1)/3) * 50;

        // The HUD follows this transform and starts full, with current and maximum HP both equal
        // to f_Hp.
        sHPHUD = Singleton<PanelManager>.Instance.Create<HPHUD>("UI/Prefabs/HPHUD", GameObject.Find("UICanva/HUDCanvas"),
                    panel => {
                        panel.Tager = transform;
                        panel.UpdateHp(f_Hp, f_Hp);
        });
    }
    
    public void DoImpactForce(Vector3 force,Vector3 position,float damage, UnlockCondition type) {
        f_Hp -= damage;
        // HP at zero or below kills the character. Otherwise, a set ED_OnHit replaces the default
        // animation, which picks a random blend value before the hit trigger.
        if(f_Hp <= 0f) {
            CharacterDie(type);
        } else {
            if (ED_OnHit != null) {
                ED_OnHit?.Invoke();
            } else if (an_CharacterAn != null) {
                an_CharacterAn.SetFloat("RandomHit", UnityEngine.Random.Range(0f,1f));
                an_CharacterAn.SetTrigger("t_hit");
            }
            SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            sHPHUD?.UpdateHp(f_Hp);
        }
    }

    public void DoExplode(float force,Vector3 position, float radius) {
        // The four-argument overload is empty here, so an explosion only has an effect in
        // subclasses that override it.
        CharacterDie(force, position, radius,UnlockCondition.ExplodeKill);
    }

    public void HitDie(UnlockCondition type) {
        CharacterDie(type);
    }

    protected virtual void CharacterDie(float force, Vector3 position, float radius, UnlockCondition type) {
    }

    protected virtual void CharacterDie(UnlockCondition type)
    {
        if (sHPHUD)
        {
            Singleton<PanelManager>.Instance.ClosePanel(sHPHUD);
        }

        // Grants one rpg weapon debris on each death while no rpg reward weapon is owned.
        if(GoodsManager.GetCount(GoodsType.RewardWeapons, "rpg") == 0) {
            GoodsManager.AddGoods(GoodsType.WeaponDebris, "rpg", 1);
        }

        SKTools.TapticImpact(MTApplication.TapticImpactType.Heavy);

        Singleton<TimerManager>.Instance.DoKill(gameObject);
        // Each callback runs once and is then cleared, so a repeated death does not fire it again.
        if(ED_OnTweenKill != null){
            ED_OnTweenKill.Invoke();
            ED_OnTweenKill = null;
        }
        if(ED_OnDie != null){
            ED_OnDie.Invoke();
            ED_OnDie = null;
        }
        if(!string.IsNullOrEmpty(str_EffectName)) {
            GameObject effect = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect, null);
            effect.transform.position = transform.position;
            Singleton<PoolManager>.Instance.TimingRecycleObj(4f, effect);
        }
        b_IsDie = true;
    }

    private void OnDestroy()
    {
        // Both the HUD and the PanelManager instance are checked before closing, since either may
        // already be gone when the object is destroyed.
        if (sHPHUD && Singleton<PanelManager>.Instance)
        {
            Singleton<PanelManager>.Instance.ClosePanel(sHPHUD);
        }
    }
}
