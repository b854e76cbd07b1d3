/*
 * Body-part collider that forwards hits, explosions and breaks to its owning CharacterController.
 * Head parts multiply damage by f_shot_heard. Once the character is dead, hits only push this
 * part's rigidbody at half strength.
 */
using UnityEngine;

public class PropCharacterBody : PropController
{
    public bool b_Head;
    public CharacterController sPropCharacter;
    /// <summary>
    /// Example: damage 50, head multiplier 2, giving 100, which kills if the character's f_Hp is at
    /// most 100.
    /// </summary>
    public bool CanKilled(BulletController bullet)
    {
        float damage = bullet.f_Damage;
        if (b_Head)
        {
            damage *= GameSetting.Instance.f_shot_heard;
        }
        return sPropCharacter.f_Hp <= damage;
    }
    public override void UpdateModule()
    {
        base.UpdateModule();
        // Caches this part's own Rigidbody and the nearest CharacterController above it.
        sRigidbody = null;
        sRigidbody = gameObject.GetComponent<Rigidbody>();
        sPropCharacter = null;
        sPropCharacter = gameObject.GetComponentInParent<CharacterController>();
    }
    public override void DoExplode(float force, Vector3 position, float radius, ForceMode forceMode)
    {
        base.DoExplode(force,position, radius, forceMode);
        if (!sPropCharacter.b_IsDie)
        {
            sPropCharacter.DoExplode(force, position, radius);
        }
        // Checked again so a part whose character dies from this same explosion is also pushed.
        if (sPropCharacter.b_IsDie)
        {
            sRigidbody?.AddExplosionForce(force * 0.5f, position, radius, 0.0f, forceMode);
        }
    }
    public override void DoImpactForce(Vector3 force, Vector3 position, float damage)
    {
        base.DoImpactForce(force, position, damage);
        if (!sPropCharacter.b_IsDie)
        {
            if (!string.IsNullOrEmpty(str_EffectName))
            {
                // Uses the effect name with an _cn suffix when the language is chinese. The effect
                // follows the part and is recycled after 5 s.
                if (MTUtils.GetLanguage() =="chinese")
                {
                    var bangUp = Singleton<PoolManager>.Instance.CreatePool(str_EffectName + "_cn", PoolType.Effect, transform);
                    bangUp.transform.parent = transform;
                    bangUp.transform.position = position;
                    Singleton<PoolManager>.Instance.TimingRecycleObj(5.0f, bangUp);
                }
                else
                {
                    var bangUp = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect, transform);
                    bangUp.transform.parent = transform;
                    bangUp.transform.position = position;
                    Singleton<PoolManager>.Instance.TimingRecycleObj(5.0f, bangUp);
                }
            }
            if (!string.IsNullOrEmpty(str_SoundName))
            {
                SampleSound2D.PlayEffect(str_SoundName);
            }
            if (b_Head)
            {
                PopupTipsPanel.PopupHeadShot();
                sPropCharacter.DoImpactForce(force, position, damage * GameSetting.Instance.f_shot_heard, UnlockCondition.HeadShotKill);
            }
            else
            {
                sPropCharacter.DoImpactForce(force, position, damage, UnlockCondition.BulletKill);
            }
        }
        if (sPropCharacter.b_IsDie)
        {
            // The half-strength push is applied 0.05 s later as a velocity change.
            Singleton<TimerManager>.Instance.DoTime(0.05f, () =>
            {
                sRigidbody?.AddForceAtPosition(force * 0.5f, position, ForceMode.VelocityChange);
            });
        }
    }
    public override void DoBroken(UnlockCondition type)
    {
        base.DoBroken(type);
        if (!sPropCharacter.b_IsDie)
        {
            sPropCharacter.HitDie(type);
        }
    }
}
