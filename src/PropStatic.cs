/*
 * Prop that applies no force itself on impact: it only gives light haptic feedback, an optional
 * sound and a pooled effect at the hit point, recycled with a delay of 4.
 */
using MTApplication;
using UnityEngine;

public class PropStatic : PropController
{
	public override void DoImpactForce(Vector3 force, Vector3 position, float damage)
	{
		base.DoImpactForce(force, position, damage);
		SKTools.TapticImpact(TapticImpactType.Light);
		if (!string.IsNullOrEmpty(str_SoundName))
		{
			SampleSound2D.PlayEffect(str_SoundName);
		}
		if (!string.IsNullOrEmpty(str_EffectName))
		{
			GameObject eff = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect);
			eff.transform.position = position;
			Singleton<PoolManager>.Instance.TimingRecycleObj(4f, eff);
		}
	}
}
