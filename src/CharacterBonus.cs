/*
 * Makes a bonus character pay out gold when it dies. Both death paths end in the single-argument
 * CharacterDie, which runs the base cleanup and flies gold particles to the gold target. It
 * credits the gold when they land and destroys the object shortly after.
 */
using UnityEngine;

public class CharacterBonus : CharacterController
{
    /// <summary>
    /// This empty override replaces the base Start, so no HP HUD is created and f_Hp keeps its
    /// serialized value.
    /// </summary>
    protected override void Start () {

    }

    /// <summary>
    /// The base overload is empty, so this sends explosions into the same gold-paying death as
    /// other kills.
    /// </summary>
    protected override void CharacterDie(float force,Vector3 position, float radius,UnlockCondition type) {
        base.CharacterDie(force, position, radius,type);
        CharacterDie(type);
    }

    protected override void CharacterDie(UnlockCondition type)
    {
        base.CharacterDie(type);

        GameObject popupGold = Singleton<PoolManager>.Instance.CreatePool("scene_popup_gold_fly", PoolType.Effect, null);
        popupGold.transform.position = transform.position;

        ParticleSystemTarget particle = popupGold.GetComponent<ParticleSystemTarget>();
        particle.Play(particle.transform.position, GameScene.Instance.sShootingController.GetGoldTarget(), GameSetting.Instance.i_KillBonusPopupGold);
        // Gold is credited only when the particles finish. ED_OnGoldFlyEnd is then invoked once
        // with the amount and cleared.
        particle.ED_OnPlayEnd += delegate {
            Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, GameSetting.Instance.i_KillBonusPopupGold, "KillBonus");

            if(ED_OnGoldFlyEnd != null){
                ED_OnGoldFlyEnd.Invoke(GameSetting.Instance.i_KillBonusPopupGold);
                ED_OnGoldFlyEnd = null;
            }
        };
        Singleton<PoolManager>.Instance.TimingRecycleObj(5f, popupGold);

        if (!string.IsNullOrEmpty(str_SoundName))
        {
            SampleSound2D.PlayEffect(str_SoundName);
        }

        Singleton<TimerManager>.Instance.DoTime(0.1f, delegate {
            Destroy(this.gameObject);
        });
    }


}
