/*
 * Moves a fired bullet along a fixed direction each physics step while spinning it about z, and on
 * destroy stops the spin, notifies its listeners and returns itself to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class BulletBarrett : BulletController
{
    private Vector3 v3_Topoint;
    public bool b_Move;

    public override void Fire(Vector3 v_Topoint)
    {
        base.Fire(v_Topoint);
        
        this.v3_Topoint = v_Topoint;
        v3_ImpactForce = v_Topoint * f_ImpactForce;
        v3_Euler = transform.eulerAngles;
        b_Move = true;
        // The id is shared by every bullet of this type, so killing it first leaves one looping
        // spin that sweeps z from 0 to 360 every 0.2 s.
        DOTween.Kill("BulletRoat");
        DOTween.To(() => 0, a => { v3_Euler.z = a;transform.eulerAngles = v3_Euler; }, 360, 0.2f).SetEase(Ease.Linear).SetLoops(-1).SetId(
            "BulletRoat");
    }

    private void FixedUpdate()
    {
        if (b_Move)
        {
            transform.Translate(v3_Topoint * f_Speed * Time.deltaTime);
        }
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
        
        DOTween.Kill("BulletRoat");
        b_BulletFailure = true;
        ED_OnBulletHide?.Invoke();
        // Clearing the delegate after invoking it calls each listener once per flight.
        ED_OnBulletHide = null;
        b_Move = false;
        Singleton<PoolManager>.Instance.RecycleObj(gameObject);
    }
}
