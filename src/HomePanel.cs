/*
 * Home screen. It shows the chapter and logo and prices two upgrades, weapon damage and offline
 * earnings. Each upgrade is bought with gold or, when gold falls short, by a rewarded ad. It also
 * draws scene-style progress and toggles the settings group with tweens. A timer registered in
 * SuperOnStart drives the new-weapon hint, and OnDestroy kills that timer. Upgrade purchases call
 * UpdatePrice again, so prices and which buttons show follow the new level and gold balance.
 */
using DG.Tweening;
using MT;
using UnityEngine;
using UnityEngine.UI;

public class HomePanel : EffectWidget
{
    public Text tx_level;

    public Text tx_d_level;
    public Text tx_d_price;

    public Text tx_o_level;
    public Text tx_o_price;

    public Button btn_Setting;
    public Button btn_start;
    public Button btn_weapon;

    public Button btn_UpDamage;
    public Button btn_Ads_UpDamage;
    public Button btn_UpOffline;
    public Button btn_Ads_UpOffline;

    public Image img_icon_NowScene;
    public Image img_icon_LastScene;
    public UGUISlider slider_map;

    public GameObject go_NewWeaponTips;
    public GameObject go_NewMapSlide;

    /// <summary>
    /// Raised by the start button; the panel itself does nothing else on start.
    /// </summary>
    public ED_Void ED_OnHomePanelTouchStart;
    public VerticalLayoutGroup s_BtnGroup;
    public CanvasGroup s_CanvasGroup;
    bool b_IsOpen;
    /// <summary>
    /// Raised after any upgrade level is granted, whether paid with gold or with an ad.
    /// </summary>
    public ED_Void ED_OnLevelUp;
    /// <summary>
    /// Last computed prices; the click handlers compare gold against these, so UpdatePrice must run
    /// before any buy.
    /// </summary>
    int i_damage_price = 0;
    int i_offline_price = 0;

    protected override void SuperOnAwake()
    {
        tx_level.text = string.Format(StringTemplate.Tem("@1004").text, GameArchives.ChapterIndex);
        Image sp_log = MTUtils.FindComponent<Image>(gameObject, "sp_log");
        sp_log.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@logo").text);
        sp_log.SetNativeSize();

        btn_Setting.onClick.AddListener(OnClickSetting);
        btn_start.onClick.AddListener(OnClickStart);
        btn_weapon.onClick.AddListener(OnClickWeapon);

        btn_UpDamage.onClick.AddListener(OnClickUpDamage);
        btn_Ads_UpDamage.onClick.AddListener(OnClickAdsUpDamage);
        btn_UpOffline.onClick.AddListener(OnClickUpOffline);
        btn_Ads_UpOffline.onClick.AddListener(OnClickAdsUpOffline);
    }

    protected override void SuperOnStart()
    {
        UpdatePrice();
        UpdateMapSlide();
        // UpdateNewWeapon is handed to TimerManager under this panel as id, which is what
        // OnDestroy's DoKill(this) removes.
        Singleton<TimerManager>.Instance.DoTime(.1f, .5f, UpdateNewWeapon).SetId(this);
    }

    /// <summary>
    /// Level is the stored count plus 1, so with no purchases level 1 costs 50 for damage and 40
    /// for offline.
    /// </summary>
    void UpdatePrice()
    {
        int i_damage_level = GoodsManager.GetCount(GoodsType.AttributeLevel, "WeaponDamage") + 1;
        i_damage_price = (int)(50 * Mathf.Pow(i_damage_level, 1.3f));
        // Rounds to the nearest 10. Level 2: 50*2^1.3 gives 123, remainder 3 is subtracted, so
        // 120. Level 3 gives 208, remainder 8 adds 2, so 210.
        i_damage_price -= i_damage_price % 10 < 5 ? i_damage_price % 10 : -(10 - i_damage_price % 10);

        tx_d_level.text = StringTemplate.Tem("@1018").text + i_damage_level;
        // Affordable shows the gold button with its price. Otherwise only the ad button shows, and
        // the price text is left as it was.
        if (Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= i_damage_price)
        {
            btn_UpDamage.gameObject.SetActive(true);
            btn_Ads_UpDamage.gameObject.SetActive(false);
            tx_d_price.text = i_damage_price.ToString();
        }
        else
        {
            btn_UpDamage.gameObject.SetActive(false);
            btn_Ads_UpDamage.gameObject.SetActive(true);
        }

        int i_offline_level = GoodsManager.GetCount(GoodsType.AttributeLevel, "OfflineEarnings") + 1;

        i_offline_price = (int)(40 * Mathf.Pow(i_offline_level, 1.3f));
        // Same rounding as damage; level 2 gives 98, which rounds to 100.
        i_offline_price -= i_offline_price % 10 < 5 ? i_offline_price % 10 : -(10 - i_offline_price % 10);

        tx_o_level.text = StringTemplate.Tem("@1018").text + i_offline_level;
        if (Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= i_offline_price)
        {
            btn_UpOffline.gameObject.SetActive(true);
            btn_Ads_UpOffline.gameObject.SetActive(false);
            tx_o_price.text = i_offline_price.ToString();
        }
        else
        {
            btn_UpOffline.gameObject.SetActive(false);
            btn_Ads_UpOffline.gameObject.SetActive(true);

        }
    }

    void UpdateMapSlide()
    {
        // Defaults are 0 for the current style and 1 for the last when no sign is stored.
        int i_now_style = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, 0);
        int i_last_style = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.LastSceneStyle, 1);
        int i_style_change_count = PlayerPrefsManager.GetInt("S-SceneStyleChange", 0);

        // Once the last-style index runs past the configured style list, the progress slide is
        // hidden and nothing else is set.
        if (i_last_style >= GameSetting.Instance.lis_SceneStyle.Count)
        {
            go_NewMapSlide.SetActive(false);
            return;
        }

        img_icon_NowScene.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "home_map_icon_" + GameSetting.Instance.lis_SceneStyle[i_now_style].SceneStyleName);
        img_icon_LastScene.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "home_map_icon_" + GameSetting.Instance.lis_SceneStyle[i_last_style].SceneStyleName);
        // Progress runs from the PlayerPrefs change counter up to the style change interval.
        slider_map.MaxValue = GameSetting.Instance.i_SceneStyleChangeInterval;
        slider_map.Value = i_style_change_count;
    }

    void OnClickSetting()
    {
        b_IsOpen = !b_IsOpen;
        // An earlier tap's tweens are killed, so a quick second tap is not undone by them.
        DOTween.Kill(s_BtnGroup);
        DOTween.Kill(s_CanvasGroup);
        // Opening spreads the buttons to spacing 10 and fades them in after a 0.1 s delay. Closing
        // pulls them to -77 and fades out at once. The SetId calls let DOTween.Kill find these
        // tweens.
        if (b_IsOpen)
        {
            DOTween.To(() => s_BtnGroup.spacing, s => s_BtnGroup.spacing = s, 10, .3f).SetId(s_BtnGroup);
            DOTween.To(() => s_CanvasGroup.alpha, a => s_CanvasGroup.alpha = a, 1, .15f).SetDelay(.1f).SetId(s_CanvasGroup);
        }
        else
        {

            DOTween.To(() => s_BtnGroup.spacing, s => s_BtnGroup.spacing = s, -77, .3f).SetId(s_BtnGroup);
            DOTween.To(() => s_CanvasGroup.alpha, a => s_CanvasGroup.alpha = a, 0, .15f).SetId(s_CanvasGroup);
        }
    }

    void OnClickStart()
    {
        ED_OnHomePanelTouchStart?.Invoke();
    }

    void OnClickWeapon()
    {
        Singleton<PanelManager>.Instance.Create<WeaponPanel>("UI/Prefabs/WeaponPanel", GameObject.Find("UICanva/Canvas"));
    }

    void OnClickUpDamage()
    {
        // Gold is checked again here because it may have changed since UpdatePrice ran.
        if (Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= i_damage_price)
        {
            // Level is granted before the gold is spent; UpdatePrice then prices the next level.
            GoodsManager.AddGoods(GoodsType.AttributeLevel, "WeaponDamage", 1, "HomeUpWeaponDamage");
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, i_damage_price, "HomeUpWeaponDamage");
            ED_OnLevelUp?.Invoke();
            SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            SampleSound2D.PlayEffect("clickbutton");
            UpdatePrice();
        }else
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@1019").text);
    }
    void OnClickAdsUpDamage()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("HomeUpDamage", CallBackAdsUpDamage);
    }
    void CallBackAdsUpDamage(bool b)
    {
        if (b)
        {
            GoodsManager.AddGoods(GoodsType.AttributeLevel, "WeaponDamage", 1, "HomeUpWeaponDamage");
            ED_OnLevelUp?.Invoke();
            SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            SampleSound2D.PlayEffect("clickbutton");
            UpdatePrice();
        }
        else
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
    }

    void OnClickUpOffline()
    {
        if (Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= i_offline_price)
        {
            GoodsManager.AddGoods(GoodsType.AttributeLevel, "OfflineEarnings", 1, "HomeUpOfflineEarnings");
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, i_offline_price, "HomeUpOfflineEarnings");
            ED_OnLevelUp?.Invoke();
            SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            SampleSound2D.PlayEffect("clickbutton");
            UpdatePrice();
        }else
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@1019").text);
    }
    void OnClickAdsUpOffline()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("HomeUpOffline", CallBackAdsUpOffline);
    }
    void CallBackAdsUpOffline(bool b)
    {
        if (b)
        {
            GoodsManager.AddGoods(GoodsType.AttributeLevel, "OfflineEarnings", 1, "HomeUpOfflineEarnings");
            ED_OnLevelUp?.Invoke();
            SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
            SampleSound2D.PlayEffect("clickbutton");
            UpdatePrice();
        }else
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
    }


    void UpdateNewWeapon ( )
    {
        // Seeded with the unlock flag, so the hint resets on every call; the scan below can only
        // turn it on.
        go_NewWeaponTips.SetActive(GameArchives.HaveNewUnlockSkin);
        if (!GameArchives.HaveNewUnlockSkin)
        {
            // Scans every weapon template. A weapon not yet owned whose debris count has reached
            // UnlockCount shows the hint, and the break ends the whole scan.
            for (int i = 0; i < GameArchives.WeaponTemp.Count; i++)
            {
                if (!GoodsManager.IsHaveGoods(GoodsType.Weapon, GameArchives.WeaponTemp[i].key))
                {
                    if (GameArchives.WeaponTemp[i].UnlockCount <= GoodsManager.GetCount(GoodsType.WeaponDebris, GameArchives.WeaponTemp[i].key))
                    {
                        go_NewWeaponTips.SetActive(true);
                        break;
                    }
                }
                for (int j = 0; j < GameArchives.WeaponTemp[i].SkinCount; j++)
                {
                    // Skin keys are the weapon key plus "_" plus the index, e.g. key_0, key_1.
                    SkinTemplate temp = SkinTemplate.Tem(GameArchives.WeaponTemp[i].key + "_" + j);
                    // Only skins with UnclockType 2 that are not owned and whose Condition the
                    // gold count meets trigger the hint; the return ends the scan.
                    if (temp != null && temp.UnclockType == 2 && !GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, temp.key) && Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= temp.Condition)
                    {
                        go_NewWeaponTips.SetActive(true);
                        return;
                    }
                }
            }
        }
    }

    void OnDestroy ( )
    {
        // DoKill runs only when the TimerManager instance evaluates true.
        if ( Singleton<TimerManager>.Instance )
        {
            Singleton<TimerManager>.Instance.DoKill ( this );
        }
    }
}
