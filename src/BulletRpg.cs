/*
 * Rocket-style bullet that, on firing, flies along the given vector and spins endlessly around its
 * z axis with a DOTween. On destroy it stops, hides its model, detonates its attached PropBomb and
 * returns itself to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class BulletRpg : BulletController
{
    public PropBomb PropBomb;
    public override void Fire(Vector3 v_Topoint)
    {
        base.Fire(v_Topoint);
        // v_Topoint is used as a direction, so impact force and velocity scale with its length.
        v3_ImpactForce = v_Topoint * f_ImpactForce;
        srigidbody.velocity = v_Topoint * f_Speed;
        v3_Euler = transform.eulerAngles;
        // Clears the flag so a pooled bullet's bomb can explode again after reuse.
        PropBomb.b_Bomb = false;
        tran_Model.gameObject.SetActive(true);
        // Kills any running tween with this id first so spins are not stacked.
        DOTween.Kill("BulletRoat",false);
        DOTween.To(()=>0,a=> {
            v3_Euler.z = a;
            transform.eulerAngles = v3_Euler;
        }, 360, 0.2f).SetLoops(-1).SetEase(Ease.Linear).SetId("BulletRoat");
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
        b_BulletFailure = true;
        ED_OnBulletHide?.Invoke();
        ED_OnBulletHide = null;
        srigidbody.velocity = Vector3.zero;
        tran_Model.gameObject.SetActive(false);
        PropBomb.DoBroken(UnlockCondition.ExplodeKill);
        Singleton<PoolManager>.Instance.RecycleObj(gameObject);
    }
}
