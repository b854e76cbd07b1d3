/*
 * Relays TouchWidget input to three delegate fields after the base handling, and drives the scope
 * overlay: its sprite, its CanvasGroup fade and b_CanDrag. Every fade tween uses Group_Sight as
 * its id, so a later call can kill one that is still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TouchPanel : TouchWidget
{
	public Image sp_Sight;

	public CanvasGroup Group_Sight;

	public Animator an_Animator;

	public ED_Void_V2_V2 ED_OnTouchDown;

	public ED_Void_V2_V2 ED_OnTouchUp;

	public ED_Void_V2_V2 ED_OnUpdatePointer;

	public override void OnTouchDown(Vector2 position, Vector2 uiPos)
	{
		base.OnTouchDown(position, uiPos);
		if (this.ED_OnTouchDown != null)
		{
			this.ED_OnTouchDown(position, uiPos);
		}
	}

	public override void OnTouchUp(Vector2 position, Vector2 uiPos)
	{
		base.OnTouchUp(position, uiPos);
		if (this.ED_OnTouchUp != null)
		{
			this.ED_OnTouchUp(position, uiPos);
		}
	}

	public override void OnUpdatePointer(Vector2 position, Vector2 uiPos)
	{
		base.OnUpdatePointer(position, uiPos);
		if (this.ED_OnUpdatePointer != null)
		{
			this.ED_OnUpdatePointer(position, uiPos);
		}
	}

	public void DoShotShake()
	{
		an_Animator.SetTrigger("t_shake");
	}

	public void OpenSightFinish()
	{
		// The fade always starts from 0, not from the current alpha, and drag turns on alongside
		// it.
		DOTween.To(() => 0f, delegate(float a)
		{
			Group_Sight.alpha = a;
		}, 1f, 0.1f).SetId(Group_Sight);
		b_CanDrag = true;
	}

	public void CloseSightFinish()
	{
		b_CanDrag = false;
		// Kills any unfinished open fade, then fades from the current alpha to 0 over 0.1.
		DOTween.Kill(Group_Sight);
		DOTween.To(() => Group_Sight.alpha, delegate(float a)
		{
			Group_Sight.alpha = a;
		}, 0f, 0.1f).SetId(Group_Sight);
	}

	public void HideSightFinish()
	{
		// Snaps alpha to 0 immediately and leaves b_CanDrag unchanged.
		DOTween.Kill(Group_Sight);
		Group_Sight.alpha = 0f;
	}

	public void ChangeSight(string key)
	{
		sp_Sight.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Sight, "aim_" + key);
	}
}
