/*
 * Boots the game in process and checks that the resource tables and prefabs agree with each other
 * and with the names the code uses. The first test takes sound names from the character and prop
 * components of every prefab the tables name. It then reloads the config once per language to
 * check that the tables are filled and every required key resolves, and finally re-reads one table
 * under a comma-decimal culture. The second test gathers view paths from the code list, the
 * tables, the components' effect names and the `@` strings of the GameSetting asset. It loads each
 * path while capturing console output, so both missing views and logged errors fail it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tables and views in Resources: every key and path the code and the tables name.</summary>
    public class DataTests
    {
        static readonly string[] CodeStrings = { "@1004", "@logo", "@1012", "@1015", "@1018", "@1019", "@1023", "@adsfail", "@adsunload" };
        static readonly string[] CodeSounds = { "gold_get", "gold_collect", "gold_shop", "clickbutton" };
        static readonly string[] CodeViews =
        {
            "UI/Prefabs/HomePanel", "UI/Prefabs/GamePanel", "UI/Prefabs/WinPanel", "UI/Prefabs/RPGButton", "UI/Prefabs/TouchPanel",
            "UI/Prefabs/HPHUD", "UI/Prefabs/GoldFlyPanel", "UI/Prefabs/OfflineEarningsPanel", "UI/Prefabs/WeaponPanel",
            "UI/Prefabs/NewWeaponPanel", "UI/Prefabs/PopupAccuracyPanel", "UI/Prefabs/PopupTipsPanel", "UI/Prefabs/PopupStarPanel",
            "UI/Prefabs/PopupHeadShotPanel", "UI/Prefabs/PopupScorePanel", "UI/Prefabs/PopupTopPanel", "UI/Prefabs/PopupGoldPanel",
            "UI/Prefab/TipsPanelGoal", "Prefabs/WaittingDialog", "Prefabs/MoreGameTemplate", "Shop/gold", "scene_popup_gold_fly",
        };

        /// <summary>The views the tables name: maps, weapons, bullets and the weapon screen's models.</summary>
        static IEnumerable<string> TableViews() => MapTemplate.Lis().Select(m => m.LevelPrefab).Concat(WeaponTemplate.Lis()
            .SelectMany(w => new[] { w.WeaponPrefab, w.BulletPrefab, "Entities/Prefabs/weapon_ui/ui_" + w.WeaponPrefab }));

        /// <summary>
        /// Loads each prefab named by TableViews and gathers every component of type T, including
        /// those on inactive children (the `true` argument).
        /// </summary>
        static T[] InViews<T>() => TableViews().SelectMany(p => Resources.Load<GameObject>(p).GetComponentsInChildren<T>(true)).ToArray();

        [Fact]
        public void EveryTableParsesAndEveryKeyTheCodeNamesResolvesInBothLanguages()
        {
            InProcess.Game();
            CharacterMatchman[] men = InViews<CharacterMatchman>();
            // Matchmen are left out because their str_SoundName is a string key, not a sound. It
            // is checked as a string below, and its text, split on `|||`, gives the sound names.
            string[] viewSounds = InViews<CharacterController>().Except(men).Select(c => c.str_SoundName)
                .Concat(InViews<PropController>().Select(p => p.str_SoundName)).Where(s => s != "").ToArray();
            // The converter is saved so the finally block can restore it and reload the config, so
            // later tests don't run in a forced language.
            Func<string, string> convert = ConfigManager.onLanguageConvert;
            List<string> chapter = new List<string>();
            try
            {
                foreach (string language in new[] { "english", "chinese" })
                {
                    ConfigManager.onLanguageConvert = _ => language;
                    // Reset after swapping the converter makes the tables load again in the forced
                    // language.
                    ConfigManager.Reset();
                    Assert.All(new IEnumerable[] { AwardTemplate.Dic(), ExpTemplate.Dic(), MapTemplate.Dic(), MessageTemplate.Dic(),
                        PasswordTemplate.Dic(), SkinTemplate.Dic(), SoundTemplate.Dic(), StringTemplate.Dic(), WeaponTemplate.Dic() }, Assert.NotEmpty);

                    Assert.All(Enumerable.Range(1, 3), i => Assert.Contains(MapTemplate.Lis(), m => m.LevelIndex == i));
                    Assert.All(Enumerable.Range(1, 4), i => Assert.True(MapTemplate.Tem("b_" + i).LevelIndex > 1000));
                    Assert.NotNull(WeaponTemplate.Tem("98k"));
                    Assert.NotNull(WeaponTemplate.Tem("awm"));
                    Assert.True(WeaponTemplate.Tem("rpg").Level < 0);
                    // Each weapon needs skins named key_0 to key_(SkinCount-1). For example,
                    // SkinCount 3 on `98k` needs `98k_0`, `98k_1` and `98k_2`.
                    Assert.All(WeaponTemplate.Lis().SelectMany(w => Enumerable.Range(0, w.SkinCount).Select(j => w.key + "_" + j)),
                        k => Assert.NotNull(SkinTemplate.Tem(k)));
                    // Assert.Subset takes the superset first, so this requires each of the unlock
                    // types 1, 2 and 5 to appear among the 98k skins.
                    Assert.Subset(SkinTemplate.Lis().Where(s => s.key.StartsWith("98k_")).Select(s => s.UnclockType).ToHashSet(), new HashSet<int> { 1, 2, 5 });

                    string[] strings = CodeStrings.Concat(men.Select(m => m.str_SoundName))
                        .Concat(SkinTemplate.Lis().SelectMany(s => new[] { s.SkinName, s.UnlockExplain })).ToArray();
                    // `?.text` turns a missing key into a null text, so it fails the same way as
                    // an empty one, with the key as the message.
                    Assert.All(strings, k => Assert.False(string.IsNullOrEmpty(StringTemplate.Tem(k)?.text), k));
                    Assert.Contains("{0}", StringTemplate.Tem("@1004").text);
                    // One text per language is collected; the check after the loop needs two
                    // distinct values, so the chinese table must really differ from the english
                    // one.
                    chapter.Add(StringTemplate.Tem("@1004").text);

                    string[] sounds = CodeSounds.Concat(WeaponTemplate.Lis().Select(w => w.ShotSound)).Concat(viewSounds)
                        .Concat(men.SelectMany(m => StringTemplate.Tem(m.str_SoundName).text.Split("|||"))).ToArray();
                    Assert.All(sounds, k => Assert.True(SoundTemplate.Tem(k) != null, k));
                }
            }
            finally
            {
                ConfigManager.onLanguageConvert = convert;
                ConfigManager.Reset();
            }
            // Fails if both languages gave the same `@1004` text.
            Assert.Equal(2, chapter.Distinct().Count());

            // A device whose culture writes decimals with a comma reads the table's dotted decimals.
            InProcess.InCulture("de-DE", () =>
            {
                // Resetting inside the culture makes the tables parse again under de-DE, so the
                // values checked come from a comma-decimal parse.
                ConfigManager.Reset();
                Assert.Equal((1.5f, 0.9f, 1.1f, 1.1f), AwardTemplate.Lis().Select(a => (a.AdsPriceSpread, a.OneStarDiscount, a.SellPriceCoefficient, a.EarningsCoefficient)).First());
            });
        }

        [Fact]
        public void EveryViewTheCodeAndTablesNameLoadsWithoutErrors()
        {
            InProcess.Game();
            GameSetting setting = GameSetting.Instance;
            // Each scene style's platform list plus its bonus platform must have no null entry.
            Assert.All(setting.lis_SceneStyle, s => Assert.All(s.lis_PlatformData.Append(s.BounsPlatform), Assert.NotNull));
            Assert.NotNull(setting.BounsPlatformBg);
            // The asset's quoted strings that start with `@` are taken as resource paths to load.
            string asset = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameSetting.asset.json"));
            // PropCharacterBody effects are loaded under their name plus `_cn`. An empty name
            // yields `""` or `_cn`, and the Where drops both.
            IEnumerable<string> effects = InViews<CharacterController>().Select(c => c.str_EffectName)
                .Concat(InViews<PropController>().Select(p => p.str_EffectName))
                .Concat(InViews<PropCharacterBody>().Select(p => p.str_EffectName + "_cn")).Where(e => e != "" && e != "_cn");
            string[] paths = CodeViews.Concat(TableViews()).Concat(effects)
                .Concat(Regex.Matches(asset, "\"@([^\"]+)\"").Select(m => m.Groups[1].Value)).Distinct().ToArray();

            // Console output is captured because the loader reports failures as `[Error]` and
            // `[Exception]` lines. The finally block restores the console even if a load throws.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            string[] missing;
            try
            {
                // "./" loads each view afresh, past the loader's cache, so its load lines are seen here.
                missing = paths.Where(p => Resources.Load<GameObject>("./" + p) == null).ToArray();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Empty(missing);
            // Every captured line is checked, so an error logged by a view that still loaded also
            // fails the test.
            Assert.DoesNotContain(log.ToString().Split('\n'), l => l.StartsWith("[Error]") || l.StartsWith("[Exception]"));
        }
    }
}
