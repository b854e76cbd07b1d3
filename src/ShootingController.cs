/*
 * Turns touch input into aiming and firing. TouchPanel events reach OnTouchDown, which moves to
 * the scope camera; OnUpdatePointer, which turns ShotCamera; and OnTouchUp, which fires. Firing
 * spawns a bullet, sphere-casts along the muzzle, and schedules each hit's callbacks on
 * TimerManager at the bullet's arrival time. ChangeCameraState switches among the main, scope and
 * bullet-follow cameras and re-enables touch afterwards, while Update eases MainCamera toward
 * ToPoint each frame. Awake must run before LoadWeapon, and a weapon must be loaded before any
 * touch, since the handlers use its sight, animator and template.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MTApplication;
using UnityEngine;

public class ShootingController : MonoBehaviour
{
	/// <summary>
	/// Main is the resting view, Shoting the scope view while the finger is down, and Follow tracks
	/// the bullet through sCameraMove.
	/// </summary>
	public enum CameraState
	{
		Main,
		Shoting,
		Follow
	}

	public bool b_CanTouch = true;

	public bool b_InGame = true;

	public Camera MainCamera;

	public Camera ShotCamera;

	public Transform tran_WeaponParent;

	public Transform tran_idle;

	public Transform tran_BulletStartPos;

	public Transform tran_NowCameraGold;

	public CameraMove sCameraMove;

	public MapController sMapController;

	public ED_Void ED_OnTouch;

	public ED_Void ED_OnLevelTouch;

	public ED_Void ED_OnDoShoting;

	public ED_Void_B ED_OnOneShotingEnd;

	public bool b_CanShoting;

	public bool b_Reloading;

	/// <summary>
	/// Radius of the sphere swept by both CapsuleCastAll passes; non-penetrating shots use a thin
	/// Raycast instead.
	/// </summary>
	public float f_LethalRadius = 0.1f;

	private WeaponTemplate temp_Weapon;

	private GameObject go_Weapon;

	private Animator an_Weapon;

	private Transform tran_sight;

	private TouchPanel sTouchPanel;

	private float f_WaitTime;

	private float f_CameraOffectX;

	private float f_CameraOffectY;

	/// <summary>
	/// OnTouchUp's second pass reads this, so ChangeCameraState(Follow) must run before those
	/// callbacks are built.
	/// </summary>
	private CameraState en_CameraState = CameraState.Main;

	private Vector3 ToPoint;

	private Vector3 v3_CameraStartPos;

	private Vector3 v3_MainCameraGold;

	private Vector3 v3_ShotCameraGold;

	private Vector3 v3_MoveCameraGold;

	private ED_Void ED_ShotingCall;

	private LayerMask lm_Layer;

	private static readonly Comparison<RaycastHit> s_RaycastHitComparer = RaycastHitComparer;

	/// <summary>
	/// Characters whose per-shot flag was set during a pass, kept so those flags can be cleared
	/// after it.
	/// </summary>
	private List<CharacterController> lis_TestShot = new List<CharacterController>();

	private void Awake()
	{
		lm_Layer = 522240;
		// Anchor points for tran_NowCameraGold, one per camera, taken from the second point
		// SKTools.GetScreenCorners returns with arguments 20, 100 and 10.
		v3_MainCameraGold = MainCamera.transform.InverseTransformPoint(SKTools.GetScreenCorners(MainCamera, 20f)[1]);
		v3_ShotCameraGold = ShotCamera.transform.InverseTransformPoint(SKTools.GetScreenCorners(ShotCamera, 100f)[1]);
		v3_MoveCameraGold = sCameraMove.GameCamera.transform.InverseTransformPoint(SKTools.GetScreenCorners(sCameraMove.GameCamera, 10f)[1]);
		tran_NowCameraGold.parent = MainCamera.transform;
		tran_NowCameraGold.localPosition = v3_MainCameraGold;
		v3_CameraStartPos = MainCamera.transform.position;
		ToPoint = MainCamera.transform.position;
		// Starting scope angles, restored by ResetSights; the X angle is also added to pitch in
		// OnUpdatePointer.
		f_CameraOffectX = ShotCamera.transform.localEulerAngles.x;
		f_CameraOffectY = ShotCamera.transform.localEulerAngles.y;
		sTouchPanel = Singleton<PanelManager>.Instance.Create<TouchPanel>("UI/Prefabs/TouchPanel", GameObject.Find("UICanva/Canvas_Touch"), delegate(TouchPanel panel)
		{
			panel.ED_OnTouchDown += OnTouchDown;
			panel.ED_OnUpdatePointer += OnUpdatePointer;
			panel.ED_OnTouchUp += OnTouchUp;
		});
	}

	/// <summary>
	/// Touch is allowed only when b_CanTouch and b_InGame are set and no reload is running; Update
	/// copies this to the panel every frame.
	/// </summary>
	private bool CanTouch
	{
		get
		{
			if (b_CanTouch && b_InGame)
			{
				return !b_Reloading;
			}
			return false;
		}
		set
		{
		}
	}

	private void Update()
	{
		if (sTouchPanel)
		{
			sTouchPanel.b_CanTouch = CanTouch;
		}
		// With a fixed factor of 0.27 per frame, each frame covers 27% of the remaining gap, so
		// three frames close about 61% (1 − 0.73³); the speed therefore depends on frame rate.
		MainCamera.transform.position = Vector3.Lerp(MainCamera.transform.position, ToPoint, 0.27f);
	}

	public GameObject LoadWeapon(WeaponTemplate temp)
	{
		// The old weapon is replaced only when the key changes; loading the same key again returns
		// the weapon already held.
		if (temp_Weapon == null || !temp.key.Equals(temp_Weapon.key))
		{
			if (go_Weapon != null)
			{
				UnityEngine.Object.Destroy(go_Weapon);
			}
			temp_Weapon = temp;
			go_Weapon = Singleton<PoolManager>.Instance.CreatePool(temp.WeaponPrefab, PoolType.Weapon, tran_WeaponParent);
			go_Weapon.transform.localPosition = Vector3.zero;
			// The prefab must contain Camera_Sight; the Main→Shoting transition moves the main
			// camera toward it.
			tran_sight = MTUtils.FindGameObjectByName(go_Weapon, "Camera_Sight").transform;
			an_Weapon = go_Weapon.GetComponent<Animator>();
			// Until this animation event calls TouchEndChangeMagazines, b_Reloading keeps CanTouch
			// false after a reload trigger.
			go_Weapon.GetComponent<UGUIAnimationEvent>().SetCallBackEvent("TouchEndChangeMagazines", TouchEndChangeMagazines);
			sTouchPanel.ChangeSight(temp_Weapon.key);
		}
		return go_Weapon;
	}

	public void StartGame()
	{
		sTouchPanel.gameObject.SetActive(true);
	}

	public void EndGame()
	{
		sTouchPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Its signature matches ED_OnOneShotingEnd, and it unsubscribes itself on the first run, so
	/// when subscribed it chambers only on the next invocation of that event.
	/// </summary>
	public void PlayReloadingAn(bool shotend)
	{
		b_Reloading = true;
		an_Weapon.SetTrigger("t_chambering");
		ED_OnOneShotingEnd -= PlayReloadingAn;
	}

	/// <summary>
	/// Blocks touch the same way as the overload, but uses the t_reloading trigger and no
	/// unsubscription.
	/// </summary>
	public void PlayReloadingAn()
	{
		b_Reloading = true;
		an_Weapon.SetTrigger("t_reloading");
	}

	public void ResetSights()
	{
		ShotCamera.transform.localEulerAngles = new Vector3(f_CameraOffectX, f_CameraOffectY, 0f);
		sTouchPanel.ResetSights();
	}

	public void TouchEndChangeMagazines()
	{
		b_Reloading = false;
	}

	public Transform GetGoldTarget()
	{
		return tran_NowCameraGold;
	}

	/// <summary>
	/// The first valid touch runs ED_OnTouch and ED_OnLevelTouch and then clears them, so each
	/// fires once. ED_OnOneShotingEnd is kept and receives false here.
	/// </summary>
	private void OnTouchDown(Vector2 position, Vector2 uiPos)
	{
		if (CanTouch)
		{
			if (this.ED_OnTouch != null)
			{
				this.ED_OnTouch();
			}
			this.ED_OnTouch = null;
			if (this.ED_OnLevelTouch != null)
			{
				this.ED_OnLevelTouch();
			}
			this.ED_OnLevelTouch = null;
			if (this.ED_OnOneShotingEnd != null)
			{
				this.ED_OnOneShotingEnd(false);
			}
			ChangeCameraState(CameraState.Shoting);
		}
	}

	private void OnTouchUp(Vector2 position, Vector2 uiPos)
	{
		if (!CanTouch)
		{
			return;
		}
		// b_CanShoting becomes true only after the 0.2 delay in the Main→Shoting transition, so a
		// release before then takes the else branch and fires nothing.
		if (b_CanShoting)
		{
			BulletController bullet = DoShoting();
			// A null bullet (nothing pooled, or no BulletController on it) abandons the shot and
			// reloads the scene of the current scene style.
			if (bullet == null)
			{
				int signGoods = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle);
				GoodsManager.CleanAllEvent();
				Singleton<PanelManager>.Instance.LoadScene(GameSetting.Instance.lis_SceneStyle[signGoods].SceneStyleName);
				return;
			}
			// Touch and firing stay off until the return to Main re-enables touch.
			f_WaitTime = 0f;
			b_CanShoting = false;
			b_CanTouch = false;
			Ray ray = new Ray(tran_BulletStartPos.position, tran_BulletStartPos.forward);
			float bulletTimeScale = GameSetting.Instance.f_BulletTimeScale;
			int killCount = 0;
			bool hitCharacter = false;
			// This first pass only counts. It walks the sorted hits, counts living characters the
			// bullet can kill, and stops at the first prop that cannot be penetrated, without
			// applying any hit.
			if (bullet.b_Penetrate)
			{
				lis_TestShot.Clear();
				RaycastHit[] hits = Physics.CapsuleCastAll(tran_BulletStartPos.position, tran_BulletStartPos.position, f_LethalRadius, tran_BulletStartPos.forward, 500f, lm_Layer);
				Array.Sort(hits, s_RaycastHitComparer);
				foreach (RaycastHit hit in hits)
				{
					// b_TestOnShoting counts a character once even if several of its body
					// colliders are hit; the flags are cleared right after the loop.
					if (hit.collider.gameObject.layer == 12 || hit.collider.gameObject.layer == 11)
					{
						PropCharacterBody body = hit.collider.GetComponentInParent<PropCharacterBody>();
						if (body != null && !body.sPropCharacter.b_TestOnShoting)
						{
							lis_TestShot.Add(body.sPropCharacter);
							body.sPropCharacter.b_TestOnShoting = true;
							hitCharacter = true;
							if (!body.sPropCharacter.b_IsDie && body.CanKilled(bullet))
							{
								killCount++;
							}
						}
					}
					else
					{
						PropController prop = hit.collider.GetComponentInParent<PropController>();
						if (prop != null)
						{
							prop.sHitBullet = bullet;
							prop.sRaycastHit = hit;
							if (!prop.b_CanPenetrate)
							{
								break;
							}
						}
					}
				}
				for (int j = 0; j < lis_TestShot.Count; j++)
				{
					lis_TestShot[j].b_TestOnShoting = false;
				}
			}
			// Follow is used only when counted kills reach the map's target count. For example, 2
			// targets and 2 kills follow the bullet, but 1 kill does not. killCount > 0 keeps a
			// zero target count from triggering it.
			if (bullet.b_Penetrate && sMapController.i_TargetCount <= killCount && killCount > 0)
			{
				ChangeCameraState(CameraState.Follow, bullet.gameObject);
				bulletTimeScale = GameSetting.Instance.f_FollowTimeScale;
			}
			else
			{
				// Non-penetrating bullets skip the counting pass, so they always get the no-hit
				// wait. CameraRestoration reads f_WaitTime.
				if (killCount > 0 | hitCharacter)
				{
					f_WaitTime = GameSetting.Instance.f_HitCameraWaitTime;
				}
				else
				{
					f_WaitTime = GameSetting.Instance.f_NoHitCameraWaitTime;
				}
				// Without Follow, the camera returns once the bullet hides, after f_WaitTime.
				bullet.ED_OnBulletHide += sMapController.AnimatorBulletTimeEnd;
				bullet.ED_OnBulletHide += CameraRestoration;
				sTouchPanel.DoShotShake();
				float from = ShotCamera.transform.localPosition.y;
				// Recoil: ShotCamera rises by f_VibrationAmplitude over 0.05 s and drops back over
				// 0.1 s.
				ShotCamera.transform.DOLocalMoveY(from + GameSetting.Instance.f_VibrationAmplitude, 0.05f).OnComplete(delegate
				{
					ShotCamera.transform.DOLocalMoveY(from, 0.1f);
				});
			}
			// Callbacks are grouped by arrival time; hits with the same time are merged into one
			// delegate run by a single timer.
			Dictionary<float, ED_Void> dictionary = new Dictionary<float, ED_Void>();
			if (bullet.b_Penetrate)
			{
				int hitCount = 0;
				bool stopped = false;
				// The second pass repeats the cast and applies hits in distance order, stopping at
				// the first blocker.
				RaycastHit[] hits = Physics.CapsuleCastAll(tran_BulletStartPos.position, tran_BulletStartPos.position, f_LethalRadius, tran_BulletStartPos.forward, 500f, lm_Layer);
				Array.Sort(hits, s_RaycastHitComparer);
				lis_TestShot.Clear();
				for (int j = 0; j < hits.Length; j++)
				{
					ED_ShotingCall = null;
					RaycastHit hit = hits[j];
					// Time for the bullet to reach this hit, shortened by f_HitDelayed. For
					// example, distance 20 at speed 100 with a delay of 0.05 gives 0.2 − 0.05 =
					// 0.15.
					float arrivalTime = hit.distance / bullet.f_Speed - GameSetting.Instance.f_HitDelayed;
					if (hit.collider.gameObject.layer == 12 || hit.collider.gameObject.layer == 11)
					{
						PropCharacterBody body = hit.collider.GetComponentInParent<PropCharacterBody>();
						if (body != null)
						{
							// b_HitOnShoting gives each character one DoBulletHit per shot;
							// further colliders of the same character add nothing.
							if (!body.sPropCharacter.b_HitOnShoting)
							{
								body.sHitBullet = bullet;
								body.sRaycastHit = hit;
								body.sPropCharacter.b_HitOnShoting = true;
								lis_TestShot.Add(body.sPropCharacter);
								if (!body.b_CanPenetrate)
								{
									stopped = true;
								}
								ED_ShotingCall += body.DoBulletHit;
								// In Follow with one kill, the first character hit ends Follow.
								// Otherwise the first hit slows time, and the hit whose count
								// equals killCount ends it. hitCount counts characters hit, not
								// kills.
								if (en_CameraState == CameraState.Follow)
								{
									hitCount++;
									if (killCount == 1)
									{
										ED_ShotingCall += CameraRestoration;
									}
									else
									{
										if (hitCount == 1)
										{
											ED_ShotingCall += delegate
											{
												SKTools.TimeSlow(GameSetting.Instance.f_BulletFollowTimeScale, 0.01f);
											};
										}
										if (hitCount == killCount)
										{
											ED_ShotingCall += CameraRestoration;
										}
									}
								}
							}
						}
						else
						{
							// On these layers, a collider without a body stops the bullet; so does
							// any other collider without a PropController.
							stopped = true;
						}
					}
					else
					{
						PropController prop = hit.collider.GetComponentInParent<PropController>();
						if (prop != null)
						{
							prop.sHitBullet = bullet;
							prop.sRaycastHit = hit;
							if (!prop.b_CanPenetrate)
							{
								stopped = true;
							}
							ED_ShotingCall += prop.DoBulletHit;
						}
						else
						{
							stopped = true;
						}
					}
					// Stopping appends bullet destruction (and camera restoration in Follow), then
					// ends the loop. For example, with an enemy at 10, a solid crate at 15 and an
					// enemy at 20, the crate destroys the bullet and the far enemy is never hit.
					if (stopped)
					{
						if (en_CameraState == CameraState.Follow)
						{
							ED_ShotingCall += CameraRestoration;
						}
						ED_ShotingCall += bullet.DoDestroy;
					}
					if (dictionary.ContainsKey(arrivalTime))
					{
						dictionary[arrivalTime] += ED_ShotingCall;
					}
					else
					{
						dictionary.Add(arrivalTime, ED_ShotingCall);
					}
					if (stopped)
					{
						break;
					}
				}
				for (int k = 0; k < lis_TestShot.Count; k++)
				{
					lis_TestShot[k].b_HitOnShoting = false;
				}
				// Each arrival time gets its own timer, so enumeration order does not matter.
				foreach (KeyValuePair<float, ED_Void> item in dictionary)
				{
					Singleton<TimerManager>.Instance.DoTime(item.Key, item.Value);
				}
				sMapController.AnimatorBulletTimeStart(bulletTimeScale);
			}
			else
			{
				// Only the bullet's destruction is scheduled, at the first hit's arrival time, and
				// no hit callbacks are sent. With nothing within 500, nothing is scheduled.
				ED_ShotingCall = null;
				if (Physics.Raycast(ray, out var hitInfo, 500f, lm_Layer))
				{
					float arrivalTime = hitInfo.distance / bullet.f_Speed - GameSetting.Instance.f_HitDelayed;
					ED_ShotingCall += bullet.DoDestroy;
					if (dictionary.ContainsKey(arrivalTime))
					{
						dictionary[arrivalTime] += ED_ShotingCall;
					}
					else
					{
						dictionary.Add(arrivalTime, ED_ShotingCall);
					}
				}
				foreach (KeyValuePair<float, ED_Void> item in dictionary)
				{
					Singleton<TimerManager>.Instance.DoTime(item.Key, item.Value);
				}
				sMapController.AnimatorBulletTimeStart(bulletTimeScale);
			}
		}
		else
		{
			// The finger was released before the scope opened: the event receives true and the
			// view returns to Main.
			if (this.ED_OnOneShotingEnd != null)
			{
				this.ED_OnOneShotingEnd(true);
			}
			ChangeCameraState(CameraState.Main);
		}
	}

	private void OnUpdatePointer(Vector2 position, Vector2 uiPos)
	{
		if (!CanTouch)
		{
			return;
		}
		// The pointer maps to angles: x × CamareMaxAngle_X + Camare_X_Offect gives yaw, for
		// example 0.5 × 30 + 2 = 17. y maps the same way to pitch, plus the starting X angle. The
		// starting Y angle is not added. Lerping by deltaTime × smoothing eases toward the target.
		position.x = position.x * GameSetting.Instance.CamareMaxAngle_X;
		position.y = position.y * GameSetting.Instance.CamareMaxAngle_Y;
		position.x += GameSetting.Instance.Camare_X_Offect;
		position.y += GameSetting.Instance.Camare_Y_Offect;
		ShotCamera.transform.localRotation = Quaternion.Lerp(ShotCamera.transform.localRotation, Quaternion.Euler(position.y + f_CameraOffectX, position.x, 0f), Time.deltaTime * GameSetting.Instance.CamareSmoothFactor);
	}

	private BulletController DoShoting()
	{
		// Weapons with ReloadBullet set trigger t_nobullet on every shot.
		if (temp_Weapon.ReloadBullet)
		{
			an_Weapon.SetTrigger("t_nobullet");
		}
		SampleSound2D.PlayEffect(temp_Weapon.ShotSound);
		SKTools.TapticImpact(TapticImpactType.Heavy);
		GameObject bulletObject = Singleton<PoolManager>.Instance.CreatePool(temp_Weapon.BulletPrefab, PoolType.Bullet);
		if (bulletObject != null)
		{
			bulletObject.SetActive(true);
			// sCameraMove already tracks this bullet before any switch to Follow.
			sCameraMove.Target = bulletObject;
			BulletController bullet = bulletObject.GetComponent<BulletController>();
			if (bullet)
			{
				bullet.transform.position = tran_BulletStartPos.position;
				bullet.transform.eulerAngles = tran_BulletStartPos.eulerAngles;
				bullet.Fire(ShotCamera.transform.forward);
			}
			if (this.ED_OnDoShoting != null)
			{
				this.ED_OnDoShoting();
			}
			return bullet;
		}
		return null;
	}

	/// <summary>
	/// f_WaitTime, set in OnTouchUp, delays the return to Main; in Follow it stays 0, so the switch
	/// is immediate.
	/// </summary>
	private void CameraRestoration()
	{
		if (f_WaitTime > 0f)
		{
			Singleton<TimerManager>.Instance.DoTime(f_WaitTime, delegate
			{
				ChangeCameraState(CameraState.Main);
			});
		}
		else
		{
			ChangeCameraState(CameraState.Main);
		}
	}

	/// <summary>
	/// The transition depends on the current and requested states. Other pairs change no camera but
	/// still overwrite en_CameraState at the end; for example, Main→Follow just records Follow.
	/// </summary>
	private void ChangeCameraState(CameraState state, GameObject target = null)
	{
		switch (en_CameraState)
		{
		case CameraState.Main:
			if (state == CameraState.Shoting)
			{
				ToPoint = tran_sight.position;
				// The 0.2 delay is tagged "CameraState" so that a release in between can cancel it
				// with DoKill before b_CanShoting is set.
				Singleton<TimerManager>.Instance.DoTime(0.2f, delegate
				{
					b_CanShoting = true;
					MainCamera.gameObject.SetActive(false);
					ShotCamera.gameObject.SetActive(true);
					tran_NowCameraGold.parent = ShotCamera.transform;
					tran_NowCameraGold.localPosition = v3_ShotCameraGold;
					sTouchPanel.OpenSightFinish();
				}).SetId("CameraState");
			}
			break;
		case CameraState.Shoting:
			if (state == CameraState.Follow)
			{
				// Without a target, Follow acts like a return to Main, and the recorded state is
				// forced to Main.
				if (target != null)
				{
					ToPoint = v3_CameraStartPos;
					sCameraMove.Target = target;
					MainCamera.gameObject.SetActive(false);
					ShotCamera.gameObject.SetActive(false);
					sCameraMove.gameObject.SetActive(true);
					tran_NowCameraGold.parent = sCameraMove.transform;
					tran_NowCameraGold.localPosition = v3_MoveCameraGold;
					sTouchPanel.HideSightFinish();
				}
				else
				{
					Singleton<TimerManager>.Instance.DoKill("CameraState");
					ToPoint = v3_CameraStartPos;
					tran_NowCameraGold.parent = MainCamera.transform;
					tran_NowCameraGold.localPosition = v3_MainCameraGold;
					MainCamera.gameObject.SetActive(true);
					ShotCamera.gameObject.SetActive(false);
					sTouchPanel.CloseSightFinish();
					if (!b_CanShoting)
					{
						Singleton<TimerManager>.Instance.DoTime(0.2f, delegate
						{
							b_CanTouch = true;
							if (this.ED_OnOneShotingEnd != null)
							{
								this.ED_OnOneShotingEnd(true);
							}
						});
					}
					state = CameraState.Main;
				}
			}
			else if (state == CameraState.Main)
			{
				Singleton<TimerManager>.Instance.DoKill("CameraState");
				ToPoint = v3_CameraStartPos;
				tran_NowCameraGold.parent = MainCamera.transform;
				tran_NowCameraGold.localPosition = v3_MainCameraGold;
				MainCamera.gameObject.SetActive(true);
				ShotCamera.gameObject.SetActive(false);
				sTouchPanel.CloseSightFinish();
				// b_CanShoting is false after a shot or an early release; in both cases touch and
				// ED_OnOneShotingEnd(true) return after 0.2.
				if (!b_CanShoting)
				{
					Singleton<TimerManager>.Instance.DoTime(0.2f, delegate
					{
						b_CanTouch = true;
						if (this.ED_OnOneShotingEnd != null)
						{
							this.ED_OnOneShotingEnd(true);
						}
					});
				}
			}
			break;
		case CameraState.Follow:
			if (state == CameraState.Main)
			{
				SKTools.TimeSlow(0.01f, 0.1f);
				sCameraMove.Target = null;
				ToPoint = v3_CameraStartPos;
				// An empty 0.5 s tween on independent update acts as an unscaled delay before
				// AnimatorBulletTimeEnd, so it still runs while time is slowed.
				DOTween.To(() => 0f, delegate(float a)
				{
				}, 1f, 0.5f).SetUpdate(true).OnComplete(sMapController.AnimatorBulletTimeEnd);
				// After f_FollowCameraWaitTime, the main camera returns and touch is re-enabled.
				Singleton<TimerManager>.Instance.DoTime(GameSetting.Instance.f_FollowCameraWaitTime, delegate
				{
					tran_NowCameraGold.parent = MainCamera.transform;
					tran_NowCameraGold.localPosition = v3_MainCameraGold;
					MainCamera.gameObject.SetActive(true);
					ShotCamera.gameObject.SetActive(false);
					sCameraMove.gameObject.SetActive(false);
					if (this.ED_OnOneShotingEnd != null)
					{
						this.ED_OnOneShotingEnd(true);
					}
					b_CanTouch = true;
				});
			}
			break;
		}
		en_CameraState = state;
	}

	/// <summary>
	/// Sorts ascending by distance. Equal distances compare as 0, and Array.Sort is unstable, so
	/// their relative order is not fixed.
	/// </summary>
	private static int RaycastHitComparer(RaycastHit lhs, RaycastHit rhs)
	{
		if (lhs.distance != rhs.distance)
		{
			return lhs.distance.CompareTo(rhs.distance);
		}
		return 0;
	}
}
