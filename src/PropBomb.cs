/*
 * Bomb prop that explodes once when broken, shot or caught in another blast, the last case after
 * 0.5 s. The explosion pushes other props through DoExplode and plain rigidbodies with
 * AddExplosionForce, so bombs in range chain, then it plays its effect and destroys itself if
 * b_DoDestroy is set.
 */
using UnityEngine;

public class PropBomb : PropController
{ 
    public float f_ExplodeRadius=3;
    public float f_ExplodeForce=400;
    public bool b_DoDestroy = true;
    private int i_Layer;
    public bool  b_Bomb;
    public ForceMode en_ForceMode;
    // Start is called before the first frame update
    void Start()
    {
        // Overlap mask covering layers 11 through 18.
        i_Layer = 1 << 11 | 1 << 12 | 1 << 13 | 1 << 14 | 1 << 15 | 1 << 16 | 1 << 17 | 1 << 18;
    }
    public override void DoBroken(UnlockCondition type)
    {
        base.DoBroken(type);
        Bomb();
    }
    public override void DoBulletHit()
    {
        base.DoBulletHit();
        Bomb();
    }
    public override void DoExplode(float force, Vector3 position, float radius, ForceMode forceMode)
    {
        base.DoExplode(force, position, radius, forceMode);
        sRigidbody.AddExplosionForce(force, position, radius, 0.0f, forceMode);
        // A chained bomb detonates half a second after being pushed.
        Singleton<TimerManager>.Instance.DoTime(0.5f, Bomb);
    }
    /// <summary>
    /// Either flag stops a second explosion. b_Bomb is set before the overlap so any chain that
    /// reaches back here returns early.
    /// </summary>
    private void Bomb()
    {
        if (b_Destroy)
        {
            return;
        }
        if (b_Bomb)
        {
            return;
        }
        if (!string.IsNullOrEmpty(str_SoundName))
        {
            SampleSound2D.PlayEffect(str_SoundName);
        }
        b_Bomb = true;
        Collider[] cols = Physics.OverlapSphere(transform.position, f_ExplodeRadius, i_Layer);
        for (int i = 0; i < cols.Length; i++)
        {
            // Props receive DoExplode, so another bomb schedules its own blast. Other colliders
            // only get force if they carry a Rigidbody.
            if (cols[i].gameObject!=gameObject)
            {
                var prop = cols[i].gameObject.GetComponentInParent<PropController>();
                if (prop!=null)
                {
                    prop.DoExplode(f_ExplodeForce,transform.position,f_ExplodeRadius, en_ForceMode);
                }
                else
                {
                    var rigb = cols[i].gameObject.GetComponent<Rigidbody>();
                    if (rigb)
                    {
                        rigb.AddExplosionForce(f_ExplodeForce, transform.position, f_ExplodeRadius);
                    }
                }
            }
        }
        SKTools.TapticImpact(MTApplication.TapticImpactType.Heavy);
        if (!string.IsNullOrEmpty(str_EffectName))
        {
            var bangUp = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect);
            bangUp.transform.position = transform.position;
            Singleton<PoolManager>.Instance.TimingRecycleObj(2.0f, bangUp);
        }
        // With b_DoDestroy false, the bomb stays in the scene after exploding.
        if (b_DoDestroy)
        {
            DoDestroy();
        }
    }
}
