/*
 * Builds one toggle per WeaponTemplate entry, each showing a pooled weapon model, and previews a
 * chosen skin on it. UpdateModule destroys the previous toggles and then, for each template,
 * instantiates Toggle_Item and creates the "ui_" prefab under its "model_point" child. It records
 * the template key, the model's WeaponSkin and its mesh renderers. ShowWeapon switches on the
 * toggle whose key matches, remembers that entry, works out a skin code and passes it to
 * UpdateSkin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponItem : LoadDataTool
{
    [Serializable]
    public class WeaponData
    {
        public string str_Key;

        public Toggle tl_Select;

        public WeaponSkin sWeaponSkin;

        public List<MeshRenderer> lis_MeshRenderer = new List<MeshRenderer>();
    }

    public ToggleGroup ugui_ToggleGroup;

    public Toggle Toggle_Item;

    /// <summary>
    /// 武器数据集合
    /// </summary>
    public List<WeaponData> lis_WeaponData = new List<WeaponData>();

    WeaponData Select_Weapon;

    public override void UpdateModule()
    {
        base.UpdateModule();

        //1.创建武器Item
        //2.创建武器父节点
        //3.创建武器skin
        //4.创建数据

        //先清空数据
        for (int i = 0; i < lis_WeaponData.Count; i++)
        {
            // Destroying the toggle objects also removes the models parented under them, before
            // the list is refilled.
            DestroyImmediate(lis_WeaponData[i].tl_Select.gameObject);
        }
        lis_WeaponData.Clear();
        //开始新建
        var AllWeapon = WeaponTemplate.Lis();

        for (int i = 0; i < AllWeapon.Count; i++)
        {
            WeaponData AddWeapon = new WeaponData();
            Toggle NewToggle = Instantiate(Toggle_Item, transform);
            NewToggle.gameObject.SetActive(true);

            GameObject Model = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/weapon_ui/ui_" + AllWeapon[i].WeaponPrefab,
                MTUtils.FindGameObjectByNameInAllChildren(NewToggle.gameObject, "model_point").transform);

            AddWeapon.sWeaponSkin = Model.GetComponent<WeaponSkin>();
            var AllMeshRenderer = Model.GetComponentsInChildren<MeshRenderer>();
            AddWeapon.tl_Select = NewToggle;
            for (int j = 0; j < AllMeshRenderer.Length; j++)
                AddWeapon.lis_MeshRenderer.Add(AllMeshRenderer[j]);
            AddWeapon.str_Key = AllWeapon[i].key;
            lis_WeaponData.Add(AddWeapon);
        }
    }

    /// <summary>
    /// 显示武器数据
    /// </summary>
    /// <param name="temp_weapon"></param>
    public void ShowWeapon(WeaponTemplate temp_weapon)
    {
        for (int i = 0; i < lis_WeaponData.Count; i++)
        {
            if (lis_WeaponData[i].str_Key.Equals(temp_weapon.key))
            {
                lis_WeaponData[i].tl_Select.isOn = true;
                Select_Weapon = lis_WeaponData[i];
            }
            else
                lis_WeaponData[i].tl_Select.isOn = false;
        }
        // The weapon in use comes from GoodsManager, with "98k" as the default.
        string str_useWeapon = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
        string str_skin = "-2";
        // Skin codes: the equipped weapon shows its skin in use (default key_0), and an owned
        // weapon shows key_0. A weapon with enough debris to unlock shows key_-1, and any other
        // weapon gets the plain "-2". WeaponPanel uses the same -1 and -2 codes.
        if (str_useWeapon.Equals(temp_weapon.key))
        {
            str_skin = GoodsManager.GetUseGoods(GoodsType.WeaponSkin, temp_weapon.key + "_0");
        }
        else if (GoodsManager.IsHaveGoods(GoodsType.Weapon, temp_weapon.key))
        {
            str_skin = temp_weapon.key + "_0";
        }
        else if (temp_weapon.UnlockCount <= GoodsManager.GetCount(GoodsType.WeaponDebris, temp_weapon.key))
        {
            str_skin = temp_weapon.key + "_-1";
        }
        else
        {
            str_skin = "-2";
        }
        UpdateSkin(temp_weapon, str_skin);
    }

    public void UpdateSkin(WeaponTemplate temp, string index)
    {
        // Works only after ShowWeapon has matched a key, because Select_Weapon is set there.
        Select_Weapon.sWeaponSkin.ViewSkin(temp, index);
    }
}
