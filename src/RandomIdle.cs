/*
 * On state entry, sets RandomIdle to 0, 1 or 2, then after a random 6 to 9 fires t_IdleRandom if
 * the animator still exists.
 */
using System;
using UnityEngine;

public class RandomIdle : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("RandomIdle", UnityEngine.Random.Range(0, 3));
		Singleton<TimerManager>.Instance.DoTime(UnityEngine.Random.Range(6, 10), delegate
		{
			if (animator)
			{
				animator.SetTrigger("t_IdleRandom");
			}
		});
	}
}
