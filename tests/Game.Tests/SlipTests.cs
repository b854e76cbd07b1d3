/*
 * Three checks, each driven through the game path where its case shows: a weapon with no saved
 * skin choice, a ragdoll hit by an explosion, and the weapon screen's order when the table lists a
 * hidden weapon first. Each test restores what it alters (the skin preference, the spawned map or
 * the weapon table), so later tests see the shipped state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Plain slips mended in place, each through the code path that shows it.</summary>
    public class SlipTests
    {
        [Fact]
        public void WeaponWithNoSkinChosenLoadsItsFirstSkin()
        {
            InProcess.Game();
            string used = PlayerPrefsManager.GetString("Use-WeaponSkin");
            // Deleting the key means LoadSkin runs with no skin preference; the expected result is
            // the weapon's first skin, skin_awm_0.
            PlayerPrefsManager.DeleteKey("Use-WeaponSkin");
            WeaponTemplate awm = WeaponTemplate.Tem("awm");
            GameObject view = Singleton<PoolManager>.Instance.CreatePool(awm.WeaponPrefab, PoolType.Weapon);
            WeaponSkin skin = view.GetComponent<WeaponSkin>();
            skin.LoadSkin(awm);
            // The view is recycled and the preference restored before asserting, so a failure
            // leaves neither behind.
            Singleton<PoolManager>.Instance.RecycleObj(view);
            PlayerPrefsManager.SetString("Use-WeaponSkin", used);

            Assert.NotEmpty(skin.lis_MeshRenderer);
            Assert.All(skin.lis_MeshRenderer, r => Assert.Equal("skin_awm_0", r.sharedMaterial.mainTexture.name));
        }

        [Fact]
        public void BlastPushesEveryRagdollLimbNotTheRoot()
        {
            InProcess.Game();
            GameObject map = Object.Instantiate(Resources.Load<GameObject>(MapTemplate.Tem("1_1").LevelPrefab));
            InProcess.Wait(0.1f);
            CharacterMatchman man = map.GetComponentInChildren<CharacterMatchman>();
            man.DoExplode(100f, man.transform.position + Vector3.back, 10f);
            // The kill's gold flies in before the map goes.
            InProcess.Wait(3f);
            Object.Destroy(map);
            InProcess.Wait(0.1f);

            Assert.NotEmpty(man.lis_Rigidbody);
            // Every limb in lis_Rigidbody receives exactly one force, and the root body sRigidbody
            // receives none.
            Assert.All(man.lis_Rigidbody, limb => Assert.Single(limb.addedForces));
            Assert.Empty(man.sRigidbody.addedForces);
        }

        [Fact]
        public void WeaponScreenShowsTheShownWeaponsPastAHiddenOneListedFirst()
        {
            InProcess.Game();
            Assert.NotEmpty(GameArchives.WeaponTemp); // the game's own copy, cached from the shipped table
            string table = Resources.Load<TextAsset>("WeaponTemplate").text;
            List<string> rows = table.Split("%-%").ToList();
            bool Hidden(string row) => int.Parse(row.Split("%^%")[1]) < 0;
            // Rows are split on %-% and fields on %^%. A negative second field marks a hidden row;
            // hidden rows go first, then the shown rows reversed, to check the screen still lists
            // exactly the shown weapons in table order.
            WeaponTemplate.SetSerializeCsv(string.Join("%-%", rows.Where(Hidden).Concat(rows.Where(r => !Hidden(r)).Reverse())));
            WeaponPanel panel = null;
            try
            {
                List<string> shown = WeaponTemplate.Lis().Where(t => t.Level >= 0).Select(t => t.key).ToList();
                EngineHost.Click(InProcess.Find("btn_weapon"));
                InProcess.Wait(1.5f);
                panel = InProcess.Find("WeaponPanel").GetComponent<WeaponPanel>();
                WeaponItem[] items = panel.ScrollRect_Weapon.GetComponentsInChildren<WeaponItem>();
                // Each item's selected toggle key must match the shown keys in the same order.
                Assert.Equal(shown, items.Select(i => i.lis_WeaponData.Single(d => d.tl_Select.isOn).str_Key));
            }
            finally
            {
                // Restores the shipped table and closes the panel even when an assertion fails.
                WeaponTemplate.SetSerializeCsv(table);
                if (panel != null) EngineHost.Click(panel.btn_Home.gameObject);
                InProcess.Wait(0.5f);
            }
        }
    }
}
