/*
 * Sets up a character whose animated body carries a ragdoll that stays frozen until death.
 * UpdateModule collects the child rigidbodies and colliders and snaps any prop under LiftPoint
 * into place. Start and the death path depend on the references it fills in. Start chooses an
 * animation trigger, holds the prop still and turns gravity off. Death frees the limbs, blackens
 * the skin, sends gold particles toward a target that pay out when they finish, and drops the
 * prop.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CharacterMatchman : CharacterController
{
    public Collider sCollider;

    public SkinnedMeshRenderer skin_Renderer;

    public Material skin_MaterialBlack;

    public List<Rigidbody> lis_Rigidbody = new List<Rigidbody>();

    public List<Collider> lis_Collider = new List<Collider>();

    public override void UpdateModule()
    {
        base.UpdateModule();
        // The lists are cleared first so that a repeated call does not collect the same parts
        // twice.
        lis_Rigidbody.Clear();
        lis_Collider.Clear();
        tran_LiftPoint = MTUtils.FindGameObjectByNameInAllChildren(gameObject, "LiftPoint").transform;
        sCollider = gameObject.GetComponent<Collider>();
        sRigidbody = gameObject.GetComponent<Rigidbody>();
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        an_CharacterAn = gameObject.GetComponent<Animator>();
        an_CharacterAn.enabled = true;
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            // The root body is skipped, and only children on layers 11 or 12 are kept. They are
            // made kinematic so the animator drives them until death.
            if (sRigidbody != rigidbodies[i] && (rigidbodies[i].gameObject.layer == 11 || rigidbodies[i].gameObject.layer == 12))
            {
                lis_Rigidbody.Add(rigidbodies[i]);
                rigidbodies[i].isKinematic = true;
            }
        }

        for (int j = 0; j < colliders.Length; j++)
        {
            // Every collider except the root's is collected, enabled and made solid rather than a
            // trigger.
            if (sCollider != colliders[j])
            {
                lis_Collider.Add(colliders[j]);
                colliders[j].enabled = true;
                colliders[j].isTrigger = false;
            }
        }

        prop_Pendant = null;
        // Only the first prop found under LiftPoint is used, and it is pinned to LiftPoint's
        // origin with zero rotation.
        PropController pendant = tran_LiftPoint.GetComponentInChildren<PropController>();
        if (pendant != null)
        {
            prop_Pendant = pendant;
            prop_Pendant.transform.parent = tran_LiftPoint;
            prop_Pendant.transform.localPosition = Vector3.zero;
            prop_Pendant.transform.localEulerAngles = Vector3.zero;
        }
    }

    protected override void Start()
    {
        base.Start();
        // This requires the character to have a parent.
        if (transform.parent.GetComponent<MoveController>() == null)
        {
            if (prop_Pendant != null)
            {
                an_CharacterAn.SetTrigger("t_embrace");
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so the random idle starts
                // after 1 to 9 seconds. The check inside guards against the animator being gone by
                // then.
                Singleton<TimerManager>.Instance.DoTime(UnityEngine.Random.Range(1, 10), delegate
                {
                    if (an_CharacterAn)
                    {
                        an_CharacterAn.SetTrigger("t_IdleRandom");
                    }
                });
            }
        }
        else if (prop_Pendant != null)
        {
            an_CharacterAn.SetTrigger("t_embrace");
        }

        if (prop_Pendant != null)
        {
            // The held prop stays kinematic so it follows the hands instead of falling.
            prop_Pendant.sRigidbody.isKinematic = true;
        }

        sRigidbody.useGravity = false;
    }

    protected override void CharacterDie(float force, Vector3 position, float radius, UnlockCondition type)
    {
        base.CharacterDie(force, position, radius, type);
        // Each ragdoll limb is pushed with half the blast force; with no limbs it is skipped.
        for (int i = 0; i < lis_Rigidbody.Count; i++)
        {
            lis_Rigidbody[i]?.AddExplosionForce(force * 0.5f, position, radius);
        }

        CharacterDie(type);
    }

    protected override void CharacterDie(UnlockCondition type)
    {
        base.CharacterDie(type);
        // A BulletKill is counted whatever type is passed in.
        GameArchives.AddUnlockCondition(UnlockCondition.BulletKill, 1);
        if (!string.IsNullOrEmpty(str_SoundName))
        {
            SampleSound2D.PlayEffect(StringTemplate.Tem(str_SoundName).text.GetRandomString());
        }

        // The animator is stopped before the limbs turn dynamic, so physics takes over the pose.
        an_CharacterAn.enabled = false;
        for (int i = 0; i < lis_Rigidbody.Count; i++)
        {
            lis_Rigidbody[i].isKinematic = false;
        }

        for (int j = 0; j < lis_Collider.Count; j++)
        {
            if (lis_Collider[j] != null)
            {
                lis_Collider[j].enabled = true;
            }
        }

        // The root collider and body are switched off or frozen, leaving only the ragdoll parts to
        // collide.
        sCollider.enabled = false;
        sRigidbody.isKinematic = true;
        skin_Renderer.sharedMaterial = skin_MaterialBlack;
        GameObject goldFly = Singleton<PoolManager>.Instance.CreatePool("scene_popup_gold_fly", PoolType.Effect);
        goldFly.transform.position = base.transform.position;
        ParticleSystemTarget particle = goldFly.GetComponent<ParticleSystemTarget>();
        // The reward plus one is passed, so a reward of 5 sends 6.
        particle.Play(particle.transform.position, GameScene.Instance.sShootingController.GetGoldTarget(), GameSetting.Instance.i_KillCharacterPopupGold + 1);
        particle.ED_OnPlayEnd += delegate
        {
            Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, GameSetting.Instance.i_KillCharacterPopupGold, "KillCharacter");
            ED_OnGoldFlyEnd?.Invoke(GameSetting.Instance.i_KillCharacterPopupGold);
            // Clearing the event makes its listeners fire at most once.
            ED_OnGoldFlyEnd = null;
        };
        // The pooled effect is recycled after 5 seconds whether or not the particles have
        // finished.
        Singleton<PoolManager>.Instance.TimingRecycleObj(5f, goldFly);
        ThrowPendant();
    }

    public void ThrowPendant()
    {
        if (prop_Pendant != null)
        {
            prop_Pendant.sRigidbody.isKinematic = false;
            // Reparenting the prop to the character's parent detaches it from LiftPoint, and the
            // non-kinematic body lets it fall.
            prop_Pendant.transform.parent = base.transform.parent;
        }
    }

    private void Update()
    {
        // A ray is cast 0.2 units along the character's local down. When it hits nothing, gravity
        // is switched on once and the flag is cleared.
        if (b_Start && !Physics.Raycast(new Ray(base.transform.position, -base.transform.up), out var _, 0.2f))
        {
            b_Start = false;
            sRigidbody.useGravity = true;
        }
    }
}
