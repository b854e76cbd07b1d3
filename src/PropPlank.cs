/*
 * Breakable plank: a bullet hit always breaks it, an explosion breaks it when b_CanBroken is set
 * and otherwise pushes its Rigidbody, and an impact only applies an impulse.
 */
using MTApplication;
using UnityEngine;

public class PropPlank : PropController
{
	public override void DoExplode(float force, Vector3 position, float radius, ForceMode forceMode)
	{
		base.DoExplode(force, position, radius, forceMode);
		if (b_CanBroken)
		{
			DoBroken(UnlockCondition.ExplodeKill);
		}
		else if (sRigidbody != null)
		{
			sRigidbody?.AddExplosionForce(force, position, radius, 0f, forceMode);
		}
	}

	public override void DoImpactForce(Vector3 force, Vector3 position, float damage)
	{
		base.DoImpactForce(force, position, damage);
		if (sRigidbody != null)
		{
			sRigidbody.AddForceAtPosition(force, position, ForceMode.Impulse);
		}
	}

	public override void DoBulletHit()
	{
		base.DoBulletHit();
		DoBroken(UnlockCondition.BulletKill);
	}

	public override void DoBroken(UnlockCondition type)
	{
		base.DoBroken(type);
		// Feedback and DoDestroy run only while b_Destroy is false. The effect appears at the
		// plank's own position, not at a hit point.
		if (!b_Destroy)
		{
			SKTools.TapticImpact(TapticImpactType.Medium);
			if (!string.IsNullOrEmpty(str_SoundName))
			{
				SampleSound2D.PlayEffect(str_SoundName);
			}
			if (!string.IsNullOrEmpty(str_EffectName))
			{
				GameObject eff = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect);
				eff.transform.position = base.transform.position;
				// The effect goes back to the pool through TimingRecycleObj with a delay of 2.
				Singleton<PoolManager>.Instance.TimingRecycleObj(2f, eff);
			}
			DoDestroy();
		}
	}
}
