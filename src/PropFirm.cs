/*
 * Movable prop that reacts physically: an explosion pushes its Rigidbody, and an impact gives
 * light haptic feedback, an optional sound and a pooled effect at the hit point, then an impulse
 * there.
 */
using UnityEngine;

public class PropFirm : PropController
{
    public override void UpdateModule()
    {
        base.UpdateModule();
        // Retried on each update while still null, so the body is picked up once it exists; the ?.
        // calls below skip the force while there is none.
        if (sRigidbody == null)
        {
            sRigidbody = gameObject.GetComponent<Rigidbody>();
        }
    }

    public override void DoExplode(float force, Vector3 position, float radius, ForceMode forceMode)
    {
        base.DoExplode(force, position, radius, forceMode);
        sRigidbody?.AddExplosionForce(force, position, radius, 0f, forceMode);
    }

    public override void DoImpactForce(Vector3 force, Vector3 position, float damage)
    {
        base.DoImpactForce(force, position, damage);
        SKTools.TapticImpact(MTApplication.TapticImpactType.Light);
        if (!string.IsNullOrEmpty(str_SoundName))
        {
            SampleSound2D.PlayEffect(str_SoundName);
        }
        if (!string.IsNullOrEmpty(str_EffectName))
        {
            GameObject eff = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect);
            eff.transform.position = position;
            // The effect goes back to the pool through TimingRecycleObj with a delay of 2.
            Singleton<PoolManager>.Instance.TimingRecycleObj(2f, eff);
        }
        sRigidbody?.AddForceAtPosition(force, position, ForceMode.Impulse);
    }
}
