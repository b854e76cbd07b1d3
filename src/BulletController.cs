/*
 * Base for bullets: holds their tuning values and the virtual Fire and DoDestroy hooks that
 * subclasses extend.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float f_Speed = 50;
    public float f_ImpactForce = 20;
    public float f_Damage = 50;
    public bool b_Penetrate = true;
    public Rigidbody srigidbody;
    public ED_Void ED_OnBulletHide;
    public Transform tran_Model;
    public bool b_BulletFailure;

    [HideInInspector] public Vector3 v3_EulerB = new Vector3(0, -90, -90);
    [HideInInspector] public Vector3 v3_ImpactForce;
    [HideInInspector] public Vector3 v3_Euler;

    protected virtual void Start()
    {
    }

    public virtual void Fire(Vector3 v_Topoint)
    {
        // Damage is recomputed on every fire from the weapon damage upgrade level, overwriting the
        // inspector value: level 3 gives 90 + 3 × 20 = 150.
        f_Damage = 90 + GoodsManager.GetCount(GoodsType.AttributeLevel,"WeaponDamage") * 20;
    }

    public virtual void DoDestroy()
    {
    }

    //子弹时间
    public void BulletTime()
    {
    }
}
