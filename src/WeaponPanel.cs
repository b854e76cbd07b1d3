/*
 * Weapon and skin selection screen. SuperOnAwake drops templates with a negative Level and picks
 * the weapon to centre on first. It wires the buttons, builds one weapon toggle per template and
 * fills the scroll list with WeaponItem instances. When an item is centred, CenterItem records the
 * weapon and item, and UpdateSkin decides the skin state and rebuilds the skin toggles.
 * OnChangeToggle then sets the name, tips, progress or price and previews the skin on the
 * WeaponItem. Ad, buy and OK handlers change GoodsManager state and then call UpdateSkin again to
 * refresh the screen.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponPanel : EffectWidget
{
    public Text tx_Tips, tx_progress, tx_SkinName, tx_buy_price;
    public UGUISlider slider_unlock;
    public UGUIToggleGroup tg_Weapon, tg_Skin;
    public ED_Void ED_OnClickOK;
    public Button btn_ok, btn_unlock, btn_Home, btn_Left, btn_Right, btn_adsget, btn_adsgold, btn_buy;
    public ListScrollRect ScrollRect_Weapon;
    public GameObject go_Toggle_Weapon, go_toggle_skin;
    public GameObject go_unlock_progress, go_unlock_shop;
    List<WeaponTemplate> lis_WeaponTemplate = new List<WeaponTemplate>();
    Dictionary<int, WeaponItem> mDic_ItemWeapon = new Dictionary<int, WeaponItem>();
    public WeaponItem Item_Weapon;
    WeaponTemplate temp_Select;
    int i_SkinSelect;
    /// <summary>
    /// The weapon index is stored negated (index 3 is kept as -3) and passed to SetTargetPos in
    /// SuperOnStart.
    /// </summary>
    int i_WeaponCanUnlock;
    //这次中奖皮肤序号
    int i_SkinCanUnlock = -9999;
    WeaponItem SelectWeaponItem;
    /// <summary>
    /// Read only in SuperOnAwake, so it keeps the weapon that was in use when the panel opened.
    /// </summary>
    string str_UseWeaponKey = "";

    protected override void SuperOnAwake()
    {
        lis_WeaponTemplate = WeaponTemplate.Lis();
        str_UseWeaponKey = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
        for (int i = 0; i < lis_WeaponTemplate.Count; i++)
        {
            if (lis_WeaponTemplate[i].Level < 0)
            {
                lis_WeaponTemplate.RemoveAt(i);
                // Steps back so that the element shifted into slot i is also checked.
                i--;
            }
        }

        // Templates are scanned in order, and the scan stops at the first weapon that is unowned
        // but has enough debris, or that has an affordable, unowned gold skin (UnclockType 2). The
        // weapon in use is recorded on the way but can be replaced by a later hit. If nothing
        // matches, the index stays 0.
        for (int i = 0; i < lis_WeaponTemplate.Count; i++)
        {
            //先确定应该显示哪个枪
            if (!GoodsManager.IsHaveGoods(GoodsType.Weapon, lis_WeaponTemplate[i].key) &&
                lis_WeaponTemplate[i].UnlockCount <= GoodsManager.GetCount(GoodsType.WeaponDebris, lis_WeaponTemplate[i].key))
            {
                i_WeaponCanUnlock = -i;
                break;
            }

            for (int j = 0; j < lis_WeaponTemplate[i].SkinCount; j++)
            {
                var temp = SkinTemplate.Tem(lis_WeaponTemplate[i].key + "_" + j);
                //金币解锁皮肤是否到达条件
                if (temp.UnclockType == 2 && !GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, temp.key) &&
                    Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= temp.Condition)
                {
                    i_WeaponCanUnlock = -i;
                    i_SkinCanUnlock = j;
                    // This break only leaves the skin loop; the check below then leaves the weapon
                    // loop.
                    break;
                }
            }
            if (i_SkinCanUnlock != -9999)
            {
                break;
            }
            else
            {
                //再确定应该显示哪个枪 
                if (str_UseWeaponKey.Equals(lis_WeaponTemplate[i].key))
                {
                    i_WeaponCanUnlock = -i;
                }
            }
        }


        btn_buy.onClick.AddListener(OnClickBuySkin);
        btn_adsgold.onClick.AddListener(OnClickAdsGetGold);
        btn_adsget.onClick.AddListener(OnClickAdsGetWeapon);
        btn_unlock.onClick.AddListener(OnClickUnlock);
        btn_Left.onClick.AddListener(OnClickLeft);
        btn_Right.onClick.AddListener(OnClickRight);
        btn_ok.onClick.AddListener(OnClickOk);
        btn_Home.onClick.AddListener(OnClickHome);
        tg_Weapon.SetToggleCount(lis_WeaponTemplate.Count, 0, InstantiateWeaponToggle);

        tg_Skin.ED_OnChangeToggle += OnChangeToggle;

        ScrollRect_Weapon.ED_UpdateItem += UpdateWeaponItemInfo;
        ScrollRect_Weapon.ED_CenterItem += CenterItem;

        // Model slots are created by InstantiateWeaponItem and then refilled by
        // UpdateWeaponItemInfo as data indexes scroll through them.
        ScrollRect_Weapon.ListViewTranCount(lis_WeaponTemplate.Count, InstantiateWeaponItem, 0);
    }

    protected override void SuperOnStart()
    {
        PlayerPrefsManager.DeleteKey("HaveNewUnlockSkin");
        // Scrolling is delayed 0.2 seconds, after the list has been laid out.
        Singleton<TimerManager>.Instance.DoTime(0.2f, () =>
        {
            ScrollRect_Weapon.SetTargetPos(i_WeaponCanUnlock);
        });
    }

    private Transform InstantiateWeaponItem(int modelIndex, int dataIndex)
    {
        try
        {
            var temp = lis_WeaponTemplate[dataIndex];
        }
        catch (Exception)
        {
        }
        WeaponItem WI = Instantiate(Item_Weapon, ScrollRect_Weapon.transform);
        WI.gameObject.SetActive(true);
        // Each model slot is instantiated once and keyed by modelIndex, so the same WeaponItem
        // later shows whichever template scrolls into it.
        mDic_ItemWeapon.Add(modelIndex, WI);
        return WI.transform;
    }

    private void UpdateWeaponItemInfo(int modelIndex, int dataIndex)
    {
        if (mDic_ItemWeapon.ContainsKey(modelIndex) && lis_WeaponTemplate.Count > dataIndex)
        {
            mDic_ItemWeapon[modelIndex].ShowWeapon(lis_WeaponTemplate[dataIndex]);
        }
    }

    private void CenterItem(int modelIndex, int dataIndex)
    {
        // Centring the same template again is ignored, so the current skin choice is not reset.
        if (mDic_ItemWeapon.ContainsKey(modelIndex) && lis_WeaponTemplate.Count > dataIndex && temp_Select != lis_WeaponTemplate[dataIndex])
        {
            temp_Select = lis_WeaponTemplate[dataIndex];
            SelectWeaponItem = mDic_ItemWeapon[modelIndex];
            tg_Weapon.ActiveToggle(dataIndex);
            // The preselected skin from SuperOnAwake is used once and then cleared.
            if (i_SkinCanUnlock != -9999)
            {
                UpdateSkin(i_SkinCanUnlock);
                i_SkinCanUnlock = -9999;
            }
            else
                UpdateSkin();
        }
    }

    /// <summary>
    /// -111 means no skin was requested, and the state-based default is kept.
    /// </summary>
    private void UpdateSkin(int selectSkin = -111)
    {
        if (str_UseWeaponKey.Equals(temp_Select.key))
        {
            // The skin index is the part after the underscore, for example "98k_2" gives 2.
            i_SkinSelect = int.Parse(GoodsManager.GetUseGoods(GoodsType.WeaponSkin, temp_Select.key + "_0").Split('_')[1]);
            tg_Skin.gameObject.SetActive(true);
            btn_adsget.gameObject.SetActive(false);
        }
        else if (GoodsManager.IsHaveGoods(GoodsType.Weapon, temp_Select.key))
        {
            i_SkinSelect = 0;
            tg_Skin.gameObject.SetActive(true);
            btn_adsget.gameObject.SetActive(false);
        }
        else
        {
            if (temp_Select.UnlockCount <= GoodsManager.GetCount(GoodsType.WeaponDebris, temp_Select.key))
            {
                //可解锁 等待看视频解锁
                i_SkinSelect = -1;
                tg_Skin.gameObject.SetActive(false);
                btn_adsget.gameObject.SetActive(true);
                go_unlock_shop.gameObject.SetActive(false);
                go_unlock_progress.gameObject.SetActive(false);
                btn_ok.gameObject.SetActive(false);
                btn_unlock.gameObject.SetActive(false);
            }
            else
            {
                i_SkinSelect = -2;
                tg_Skin.gameObject.SetActive(false);
                btn_adsget.gameObject.SetActive(false);
                go_unlock_shop.gameObject.SetActive(false);
                go_unlock_progress.gameObject.SetActive(false);
                btn_ok.gameObject.SetActive(false);
                btn_unlock.gameObject.SetActive(true);
            }
        }

        // A requested skin overrides the default, including -1 or -2.
        if (selectSkin != -111)
        {
            i_SkinSelect = selectSkin;
        }

        tg_Skin.SetToggleCount(temp_Select.SkinCount, i_SkinSelect, InstantiateSkinToggle);
        // Called directly so the detail panel and preview refresh even when the toggle group
        // raises no change.
        OnChangeToggle(i_SkinSelect);
    }

    private void OnChangeToggle(int index)
    {
        i_SkinSelect = index;
        if (index < 0)
        {
            tx_SkinName.text = "";
            // -2 is previewed as the plain code "-2" and -1 as key_-1, the same strings
            // WeaponItem.ShowWeapon builds.
            if (index == -2)
            {
                SelectWeaponItem.UpdateSkin(temp_Select, index.ToString());
                return;
            }
            SelectWeaponItem.UpdateSkin(temp_Select, temp_Select.key + "_" + i_SkinSelect);
            return;
        }
        bool b_isHaveSKin = GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, temp_Select.key + "_" + i_SkinSelect);
        SkinTemplate sTemp = SkinTemplate.Tem(temp_Select.key + "_" + i_SkinSelect);

        if (sTemp != null)
        {
            SKTools.SetText(tx_SkinName, StringTemplate.Tem(sTemp.SkinName).text);

            if (b_isHaveSKin)
            {
                btn_ok.gameObject.SetActive(true);
                btn_unlock.gameObject.SetActive(false);
                go_unlock_progress.SetActive(false);
                go_unlock_shop.SetActive(false);
            }
            else
            {
                // The weapon key is the part of the skin key before the underscore, for example
                // "98k_3" gives "98k".
                string str_weaponKey = sTemp.key.Split('_')[0];
                SKTools.SetText(tx_Tips, string.Format(StringTemplate.Tem(sTemp.UnlockExplain).text, sTemp.Condition));

                int count = 0;
                // Only types 1 and 5 read a progress counter; every other type leaves count at 0.
                if (sTemp.UnclockType == 1)
                {
                    count = GoodsManager.GetCount(GoodsType.UnlockCondition, UnlockCondition.BulletKill.ToString() + "_" + str_weaponKey);
                }
                else if (sTemp.UnclockType == 5)
                {
                    count = GoodsManager.GetCount(GoodsType.UnlockCondition, UnlockCondition.PassChapter.ToString() + "_" + str_weaponKey);
                }

                btn_ok.gameObject.SetActive(false);
                if (sTemp.UnclockType == 2)
                {
                    //金币解锁
                    go_unlock_shop.SetActive(true);
                    go_unlock_progress.SetActive(false);
                    btn_unlock.gameObject.SetActive(false);
                    tx_buy_price.text = sTemp.Condition.ToString();
                }
                else
                {
                    go_unlock_progress.SetActive(true);
                    go_unlock_shop.SetActive(false);
                    btn_unlock.gameObject.SetActive(true);
                    // Shown as count/condition, for example "12/50".
                    tx_progress.text = count + "/" + sTemp.Condition;
                    slider_unlock.MaxValue = sTemp.Condition;
                    slider_unlock.Value = count;
                }
            }
        }
        // The preview is updated even when the skin is locked.
        SelectWeaponItem.UpdateSkin(temp_Select, temp_Select.key + "_" + i_SkinSelect);
    }

    //实例化Toggle
    GameObject InstantiateWeaponToggle(int arg)
    {
        GameObject go = Instantiate(go_Toggle_Weapon, tg_Weapon.transform);
        go.name = arg.ToString();
        go.SetActive(true);
        return go;
    }

    GameObject InstantiateSkinToggle(int arg)
    {
        GameObject go = Instantiate(go_toggle_skin, tg_Skin.transform);
        // The icon sprite is named "wepskin_" plus the weapon key and the skin index, and the lock
        // icon shows while the skin is not owned.
        go.FindComponent<Image>("icon").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "wepskin_" + temp_Select.key + "_" + arg);
        go.FindComponent<Image>("lock").gameObject.SetActive(!GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, temp_Select.key + "_" + arg));
        go.name = arg.ToString();
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// 广告获得金币 
    /// </summary>
    void OnClickAdsGetGold()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("WeaponPanel_getGold", CallbackAdsGetGold, null, false);
    }

    void CallbackAdsGetGold(bool b)
    {
        if (b)
        {
            SampleSound2D.PlayEffect("gold_get");
            Singleton<PanelManager>.Instance.Create<GoldFlyPanel>("UI/Prefabs/GoldFlyPanel", GameObject.Find("UICanva/Canvas"), (panel) =>
            {
                panel.StartPoint = transform.position;
                panel.GoldCount = 150;
                panel.ED_OnPlayEnd += () =>
                {
                    // A fixed 150 gold, credited when the fly animation ends.
                    Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, 150, "WeaponPanel_getGold");
                };
            });
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
        }
    }

    void OnClickAdsGetWeapon()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("WeaponPanel_getWeapon", CallbackAdsGetWeapon, null, false);
    }

    void CallbackAdsGetWeapon(bool b)
    {
        if (b)
        {
            // Grants the weapon and its default skin, consumes all its debris and puts both in
            // use. UpdateSkin then takes the owned branch and shows skin 0.
            GoodsManager.AddGoods(GoodsType.Weapon, temp_Select.key, "WeaponPanel");
            GoodsManager.AddGoods(GoodsType.WeaponSkin, temp_Select.key + "_0", "WeaponPanel");
            int count = GoodsManager.GetCount(GoodsType.WeaponDebris, temp_Select.key);

            GoodsManager.ExpendGoods(GoodsType.WeaponDebris, temp_Select.key, count, "WeaponPanel");
            GoodsManager.UseGoods(GoodsType.Weapon, temp_Select.key);
            GoodsManager.UseGoods(GoodsType.WeaponSkin, temp_Select.key + "_0");
            UpdateSkin();
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
        }
    }

    void OnClickBuySkin()
    {
        SkinTemplate sTemp = SkinTemplate.Tem(temp_Select.key + "_" + i_SkinSelect);
        if (Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count >= sTemp.Condition)
        {
            // The skin is granted and the gold is deducted only after checking that the balance
            // covers the full price.
            GoodsManager.AddGoods(GoodsType.WeaponSkin, temp_Select.key + "_" + i_SkinSelect, "WeaponPanel_buy");
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, sTemp.Condition, "WeaponPanel_buy_skin");
            SampleSound2D.PlayEffect("gold_shop");

            // The bought skin stays selected instead of returning to the default.
            UpdateSkin(i_SkinSelect);
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@1019").text);
        }
    }

    /// <summary>
    /// 解锁武器皮肤 提示条件
    /// </summary>
    void OnClickUnlock()
    {
        PopupTipsPanel.PopupTips(StringTemplate.Tem("@1023").text);
    }

    void OnClickOk()
    {
        // Only an owned skin can be confirmed. It is equipped together with its weapon, listeners
        // are notified, the scene reloads the weapon and the panel closes.
        if (GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, temp_Select.key + "_" + i_SkinSelect))
        {
            GoodsManager.UseGoods(GoodsType.WeaponSkin, temp_Select.key + "_" + i_SkinSelect);
            GoodsManager.UseGoods(GoodsType.Weapon, temp_Select.key);
            ED_OnClickOK?.Invoke();
            GameScene.Instance.LoadWeapon();
            Singleton<PanelManager>.Instance.ClosePanel(this);
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@1023").text);
        }
    }

    void OnClickHome()
    {
        GameScene.Instance.LoadWeapon();
        Singleton<PanelManager>.Instance.ClosePanel(this);
    }

    void OnClickLeft()
    {
        ScrollRect_Weapon.AddTargetIndex(1);
    }

    void OnClickRight()
    {
        ScrollRect_Weapon.AddTargetIndex(-1);
    }
}
