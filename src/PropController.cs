/*
 * Base prop. Bullet hits on non-breakable props become impact forces. After ReadyComplete, a
 * collision whose impulse exceeds f_ImpulseMax with an object in HitLayer breaks the prop as a
 * fall kill. Subclasses override the empty hit, explode and break hooks.
 */
using UnityEngine;

public class PropController : LoadDataTool
{
    public bool b_CanPenetrate;
    public bool b_CanBroken;
    public bool b_CanExplode;
    public float f_ImpulseMax =5;
    public string str_EffectName = "";
    public string str_SoundName = "";
    public LayerMask HitLayer;
    public Rigidbody sRigidbody;
    private bool b_CanCollisionEnter;
    [HideInInspector]
    public BulletController sHitBullet;
    public RaycastHit sRaycastHit;
    public Ray sRay;
    public bool b_Destroy = false;

    public override void UpdateModule()
    {
        base.UpdateModule();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public virtual void DoBulletHit()
    {
        if (b_Destroy)
        {
            return;
        }
        // Breakable props do nothing here. Subclasses add their own response.
        if (!b_CanBroken)
        {
            DoImpactForce(sHitBullet.v3_ImpactForce, sRaycastHit.point,sHitBullet.f_Damage);
        }
    }
    public virtual void DoImpactForce(Vector3 force, Vector3 position, float f_Damage)
    {
    }
    public virtual void DoExplode(float force, Vector3 position, float radius,ForceMode forceMode)
    {

    }
    public virtual void DoBroken(UnlockCondition type)
    {

    }
    public void ReadyComplete()
    {
        b_CanCollisionEnter = true;
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (b_CanCollisionEnter)
        {
            // Ignored until ReadyComplete has run.
            if (collision.impulse.magnitude > f_ImpulseMax)
            {
                // Bit test on the layer mask. Example: layer 12 checks bit 4096.
                if ((((HitLayer.value) & (1 << collision.gameObject.layer)) > 0))
                {
                    DoBroken(UnlockCondition.FallKill);
                }
            }
        }
    }     
    public virtual void DoDestroy()
    {
        // Destroy is deferred to the end of the frame, so the flag lets DoBulletHit and bombs skip
        // an object that is already going.
        b_Destroy = true;
        Destroy(gameObject);
    }
}
