/*
 * Applies skins to a weapon model. UpdateModule gathers every MeshRenderer under the child "an"
 * and loads the skin material chosen by the object's name plus the "skin_-2" material. LoadSkin
 * textures the renderers with the equipped skin. ViewSkin previews a skin by index, and "-2"
 * switches to the no-skin material. UpdateModule must run first, or the renderer list is empty.
 */
using MT;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class WeaponSkin : LoadDataTool
{
    public List<MeshRenderer> lis_MeshRenderer = new List<MeshRenderer>();

    public Material mat_have_skin;
    public Material mat_no_skin;

    /// <summary>
    /// Starts at "-10" so the first ViewSkin with any other index is applied.
    /// </summary>
    string str_NowSkin = "-10";

    public override void UpdateModule()
    {
        base.UpdateModule();

        lis_MeshRenderer.Clear();

        WeaponTemplate.Lis();
        Transform ts_Skin = MTUtils.FindGameObjectByName(gameObject, "an").transform;

        MeshRenderer[] arr = ts_Skin.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < arr.Length; i++)
        {
            lis_MeshRenderer.Add(arr[i]);
        }

        // Uses the third '_' part of the object name, e.g. "a_b_3" loads "skin_3". A name with
        // fewer parts throws.
        mat_have_skin = Resources.Load<Material>("Entities/Materials/skin_" + name.Split('_')[2]);
        mat_no_skin = Resources.Load<Material>("Entities/Materials/skin_-2");
    }

    public void LoadSkin(WeaponTemplate temp)
    {
        string str_skin = GoodsManager.GetUseGoods(GoodsType.WeaponSkin, temp.key + "_0");
        // Recorded so a later ViewSkin of the same skin is skipped.
        str_NowSkin = str_skin;

        Texture texture = Resources.Load<Texture>("Entities/Textures/skin_" + str_skin);
        for (int i = 0; i < lis_MeshRenderer.Count; i++)
        {
            // Writing through sharedMaterial changes the material asset itself, so every renderer
            // sharing it gets the texture.
            lis_MeshRenderer[i].sharedMaterial.mainTexture = texture;
        }
    }

    public void ViewSkin(WeaponTemplate temp, string index)
    {
        // Same index as the last applied skin leaves the renderers untouched.
        if (!str_NowSkin.Equals(index))
        {
            str_NowSkin = index;

            if (index.Equals("-2"))
            {
                for (int i = 0; i < lis_MeshRenderer.Count; i++)
                {
                    lis_MeshRenderer[i].sharedMaterial = mat_no_skin;
                }
            }
            else
            {
                Texture texture = Resources.Load<Texture>("Entities/Textures/skin_" + index);
                for (int i = 0; i < lis_MeshRenderer.Count; i++)
                {
                    // The skin material is restored first, since a "-2" preview may have swapped
                    // it out, and then given the texture.
                    lis_MeshRenderer[i].sharedMaterial = mat_have_skin;
                    lis_MeshRenderer[i].sharedMaterial.mainTexture = texture;
                }
            }
        }
    }


}
