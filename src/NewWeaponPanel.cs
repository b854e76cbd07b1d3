/*
 * Offers one weapon. It shows the model with its key_0 skin and spins a light behind it. After a
 * successful rewarded ad it grants and equips the weapon and default skin, spends the weapon's
 * debris and closes. A failed ad only shows a tip.
 */
using DG.Tweening;
using MT;
using UnityEngine;
using UnityEngine.UI;

public class NewWeaponPanel : EffectWidget
{
    public WeaponItem Item_Weapon;
    public WeaponTemplate temp_Weapon;

    public Text tx_WeaponName;

    public Button btn_GetWeapon;
    public Button btn_No;
    public Transform tran_Light;

    protected override void SuperOnAwake()
    {
        btn_GetWeapon.onClick.AddListener(OnClickGetWeapon);
        btn_No.onClick.AddListener(OnClickNo);
    }

    protected override void SuperOnStart()
    {
        Item_Weapon.ShowWeapon(temp_Weapon);
        Item_Weapon.UpdateSkin(temp_Weapon, temp_Weapon.key + "_" + 0);
        Vector3 rot = Vector3.zero;
        // Rotates the light's z angle from 0 to 360 every 6 seconds, linearly, with -1 meaning
        // endless loops; rot is reused through the closure.
        DOTween.To(() => 0, a => { rot.z = a; tran_Light.localEulerAngles = rot; }, 360, 6)
            .SetEase(Ease.Linear)
            .SetLoops(-1);
    }


    void OnClickGetWeapon()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("NewWeaponPanel_getWeapon", CallbackAdsGetWeapon);
    }
    void CallbackAdsGetWeapon(bool b)
    {
        if (b)
        {
            GoodsManager.AddGoods(GoodsType.Weapon, temp_Weapon.key, "NewWeaponPanel");
            GoodsManager.AddGoods(GoodsType.WeaponSkin, temp_Weapon.key + "_0", "NewWeaponPanel");
            // Expends the whole current debris count for this weapon.
            int i_count = GoodsManager.GetCount(GoodsType.WeaponDebris, temp_Weapon.key);
            GoodsManager.ExpendGoods(GoodsType.WeaponDebris, temp_Weapon.key, i_count, "NewWeaponPanel");
            GoodsManager.UseGoods(GoodsType.Weapon, temp_Weapon.key);
            GoodsManager.UseGoods(GoodsType.WeaponSkin, temp_Weapon.key + "_0");
            // Closing reuses the "no" handler so both paths shut the panel the same way.
            OnClickNo();
        }else
        PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
    }
    
    void OnClickNo()
    {
        Singleton<PanelManager>.Instance.ClosePanel(this);
    }
}
