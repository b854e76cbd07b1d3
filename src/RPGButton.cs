/*
 * Button for the "rpg" reward weapon, shown in one of two modes. The debris mode fills a progress
 * bar toward 40 "rpg" debris; the bullet mode shows the remaining "rpg" reward weapons, up to 3. A
 * click spends the debris when there are at least 40, or plays a rewarded ad otherwise; either way
 * UseRpg grants 3 and switches to bullet mode. GoodsManager callbacks keep the display in step
 * with the goods counts, and a mode switch removes one callback before InitShow adds the other.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RPGButton : EffectWidget
{
    public UGUISlider slider_progress;

    public UGUIItemSlider slider_bullet;

    public Button btn_Self;

    public GameObject go_AdsImage, go_Mask, go_Rpg;
    public Animator an_RPGButton;
    protected override void SuperOnAwake()
    {
        btn_Self.onClick.AddListener(OnClickBtn);
        // 40 is the same debris threshold that UpdateRPGData and OnClickBtn check.
        slider_progress.MaxValue = 40;
        slider_bullet.UpdateMaxValue(3);
    }

    protected override void SuperOnStart()
    {
        InitShow();
    }

    private void InitShow()
    {
        if (GoodsManager.GetCount(GoodsType.RewardWeapons, "rpg") > 0)
        {
            go_AdsImage.SetActive(false);
            go_Mask.SetActive(true);
            go_Rpg.SetActive(false);
            slider_bullet.gameObject.SetActive(true);
            UpdateBullet();
            // Each InitShow registers exactly one of the two callbacks. Callers remove the other
            // one first so the same handler is not added twice.
            GoodsManager.AddCallback(GoodsType.RewardWeapons, "rpg", UpdateBullet);
        }
        else
        {
            go_Mask.SetActive(false);
            go_Rpg.SetActive(true);
            slider_bullet.gameObject.SetActive(false);
            UpdateRPGData();
            GoodsManager.AddCallback(GoodsType.WeaponDebris, "rpg", UpdateRPGData);
        }
    }

    private void UpdateRPGData()
    {
        int parts = GoodsManager.GetCount(GoodsType.WeaponDebris, "rpg");
        if (parts >= 40)
        {
            an_RPGButton.SetBool("b_free", true);
            slider_progress.Value = parts;
            go_AdsImage.SetActive(false);
        }
        else
        {
            an_RPGButton.SetBool("b_free", false);
            // Below the threshold the bar animates toward the count; at or above it, the bar is
            // set at once and the free animation state is enabled.
            slider_progress.TweenAdd(parts);
            go_AdsImage.SetActive(true);
        }
    }

    private void UpdateBullet()
    {
        int CountBullet = GoodsManager.GetCount(GoodsType.RewardWeapons, "rpg");
        slider_bullet.Value = CountBullet;
        // When the last bullet is spent, the button goes back to debris mode.
        if (CountBullet == 0)
        {
            GoodsManager.RemoveCallback(GoodsType.RewardWeapons, "rpg", UpdateBullet);
            InitShow();
        }
    }

    private void OnClickBtn()
    {
        int parts = GoodsManager.GetCount(GoodsType.WeaponDebris, "rpg");
        if (parts >= 40)
        {
            // All debris is consumed, not just 40: with 45 debris, all 45 are spent.
            GoodsManager.ExpendGoods(GoodsType.WeaponDebris, "rpg", parts, "null");
            UseRpg();
        }
        else
        {
            Singleton<AdsManager>.Instance.PlayIncentivizedAd("RewardWeapons", CallBackRewardWeapons, null, false);
        }
    }

    void CallBackRewardWeapons(bool b)
    {
        if (b)
        {
            UseRpg();
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
        }
    }

    private void UseRpg()
    {
        // The debris callback is removed before InitShow switches to bullet mode and registers the
        // bullet callback.
        GoodsManager.RemoveCallback(GoodsType.WeaponDebris, "rpg", UpdateRPGData);
        GoodsManager.AddGoods(GoodsType.RewardWeapons, "rpg", 3, "null");
        // GameScene may be absent, for example outside gameplay, so the weapon reload is guarded.
        if (GameScene.Instance)
        {
            GameScene.Instance.LoadWeapon();
        }
        InitShow();
    }

    private void OnDestroy()
    {
        GoodsManager.RemoveCallback(GoodsType.WeaponDebris, "rpg", UpdateRPGData);
        GoodsManager.RemoveCallback(GoodsType.RewardWeapons, "rpg", UpdateBullet);
    }
}
