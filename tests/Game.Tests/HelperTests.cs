/*
 * Calls static helpers directly: LargeNumberController text forms and arithmetic over lists of
 * ScientificCount, SKTools vector, random, time and text helpers, ResourceManager files, texture
 * and atlas loads, the MTPlayerPrefs JSON round trip, config language switching and template
 * tables. The later tests start the game and drive GameArchives and GoodsManager. Each of them
 * saves the values it changes and writes them back at the end, so tests that run afterwards see
 * the same save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Helpers and the save facade.</summary>
    public class HelperTests
    {
        /// <summary>
        /// Pads a comma list of slots with ",0" up to 12 entries before parsing. For example,
        /// "5,0,12" has three entries, so nine zeros are added. Slot 0 holds units, slot 1 K, slot
        /// 2 M.
        /// </summary>
        static List<ScientificCount> Big(string cache) => LargeNumberController.ToScientificCountForCache(cache + string.Concat(Enumerable.Repeat(",0", 12 - cache.Split(',').Length)));

        [Fact]
        public void LargeNumbersParseAndPrintTheirTextForms()
        {
            // The text form is mantissa^unit, so "1.5^K" is 1.5·1000.
            Assert.Equal(1500f, LargeNumberController.AnalysisPowerForString("1.5^K"));
            // The power is a multiple of three: -12345 splits into -12.345 and 3.
            LargeNumberController.AnalysisPowerForInt(-12345, out float mantissa, out int power);
            Assert.Equal((-12.345f, 3), (mantissa, power));
            // Terms joined by "." are summed: 5 K plus 200 units gives 5.2K.
            Assert.Equal("5.2K", LargeNumberController.ToText(LargeNumberController.ToScientificCountForTemp("5^K.200^@")));
            // 12.345678M prints as 12.34M: the decimals are cut, not rounded.
            Assert.Equal("12.34M", LargeNumberController.ToText(LargeNumberController.ToScientificCountForFloat(12345678)));
            // The top non-zero slot is used. 12 M plus 5 units prints as 12M.
            Assert.Equal("12M", LargeNumberController.ToText(Big("5,0,12")));
            // A slot above 999 is printed as it stands, with no carry into M.
            Assert.Equal("1000K", LargeNumberController.ToText(Big("5,1000")));
            Assert.Equal("0", new GameObject().AddComponent<Text>().ScientificCountToText(LargeNumberController.Create()));
            Assert.Equal(("G", 9), (LargeNumberController.GetUnitSymbol(4.5e9f), LargeNumberController.GetUnitNumber(4.5e9f)));
            // The symbol after K is M. "D" is not in the table and gives -1.
            Assert.Equal(("M", -1), (LargeNumberController.GetNewUnitSortSymbol("K"), LargeNumberController.GetNewUnitSortNumber("D")));
            // Zero maps to the units symbol "@". Values below one keep power 0 and stay unscaled.
            Assert.Equal(("@", 0), (LargeNumberController.GetUnitSymbol(0), LargeNumberController.GetUnitNumber(0.05f)));
            LargeNumberController.AnalysisPowerForInt(0.05f, out mantissa, out power);
            Assert.Equal((0.05f, 0), (mantissa, power));
        }

        [Fact]
        public void LargeNumbersCompareAddSubtractAndMultiplyWithCarries()
        {
            List<ScientificCount> k = Big("0,1");
            // CompareTheSize gives 1 when the left side is larger, -1 when smaller, and 0 when
            // equal. It also compares against a plain number.
            Assert.Equal((1, -1, 0), (k.CompareTheSize(999), Big("999").CompareTheSize(k), k.CompareTheSize(Big("0,1"))));
            // 999 + 1 carries into the K slot. 1000 - 1 borrows back down to 999.
            Assert.Equal("1K", LargeNumberController.ToText(LargeNumberController.Addition(Big("999"), Big("1"))));
            Assert.Equal("999", LargeNumberController.ToText(LargeNumberController.Subtraction(k, Big("1"))));
            // Subtraction leaves its input unchanged: k still holds 0 units and 1 K.
            Assert.Equal("0,1", string.Join(",", k.Take(2).Select(s => s.UnitNumber)));
            // (2·1000 + 500)·2.5 = 6250, which prints as 6.25K. 3000·1.5 = 4500, which prints as
            // 4.5K.
            Assert.Equal("6.25K", LargeNumberController.ToText(LargeNumberController.Multiplication(Big("500,2"), 2.5f)));
            Assert.Equal("4.5K", LargeNumberController.ToText(LargeNumberController.Multiplication(Big("0,3"), 1.5f)));

            // A device whose culture writes decimals with a comma reads and writes the same numbers.
            InProcess.InCulture("de-DE", () =>
            {
                Assert.Equal("6.25K", LargeNumberController.ToText(LargeNumberController.Multiplication(Big("500,2"), 2.5f)));
                Assert.Equal("12.34M", LargeNumberController.ToText(LargeNumberController.ToScientificCountForFloat(12345678)));
                Assert.Equal(1500f, LargeNumberController.AnalysisPowerForString("1.5^K"));
            });
        }

        [Fact]
        public void ToolsTurnAnglesRotationsAndScreenCorners()
        {
            // Swapping the third vector from forward to back flips the sign of the 90-degree
            // angle. GetAngleMin likewise gives +90 or -90 depending on whether the point lies
            // above or below the line.
            Assert.Equal((90f, -90f), (SKTools.GetAngle(Vector3.right, Vector3.zero, Vector3.forward), SKTools.GetAngle(Vector3.right, Vector3.zero, Vector3.back)));
            Assert.Equal((90f, -90f), (SKTools.GetAngleMin(Vector3.zero, Vector3.right, new Vector3(1, 1, 0)), SKTools.GetAngleMin(Vector3.zero, Vector3.right, new Vector3(1, -1, 0))));
            Assert.Equal((180f, 90f), (SKTools.GetAngleMax(Vector3.zero, Vector3.right, new Vector3(2, 0, 0)), SKTools.GetAngleMax(Vector3.zero, Vector3.right, new Vector3(1, 0, -1))));
            // Unity uses a left-handed system, so turning right by 90 degrees around up gives
            // back.
            Assert.True(SKTools.V3RotateAround(Vector3.right, 90, Vector3.up) == Vector3.back);
            // (2,0,0) is turned 90 degrees around the center (1,0,0), which gives (1,0,-1).
            Assert.True(SKTools.V3RotateRound(new Vector3(2, 0, 0), Vector3.right, Vector3.up, 90) == new Vector3(1, 0, -1));
            Assert.True(SKTools.GetVerticalDir(Vector3.up, Vector3.zero) == Vector3.right);
            // A 90-degree field of view at distance 10 gives a half height of 10·tan 45° = 10.
            // Aspect 0.5 gives a half width of 5, so the corners run from (-5,10,10) to
            // (5,-10,10).
            Vector3[] full = SKTools.GetScreenCorners(Vector3.zero, Vector3.right, Vector3.up, Vector3.forward, 90, 0.5f, 10);
            Assert.True(full[0] == new Vector3(-5, 10, 10) && full[3] == new Vector3(5, -10, 10));
            // With these extra arguments the corners cover only the lower half: y runs from 0 to
            // -10. Rounding absorbs float error.
            Vector3[] lower = SKTools.GetScreenCorners(Vector3.zero, Vector3.right, Vector3.up, Vector3.forward, 90, 0.5f, 10, 1, 0.5f, 1);
            Assert.Equal(new[] { 0f, 0f, -10f, -10f }, lower.Select(p => Mathf.Round(p.y)));
            // With the scale of 2 the second corner moves to (10,5,10).
            Vector3[] scaled = SKTools.GetScreenCorners(Vector3.zero, Vector3.right, Vector3.up, Vector3.forward, 90, 0.5f, 10, 2f, 0.5f);
            Assert.True(scaled[1] == new Vector3(10, 5, 10));
        }

        [Fact]
        public void ToolsPickTimeFormatAndSplit()
        {
            List<int> list = Enumerable.Range(0, 10).ToList();
            // The shuffle keeps every element. Picking two gives distinct items and leaves the
            // ten-item source untouched.
            Assert.Equal(list, SKTools.GetRandomList(list).OrderBy(i => i));
            List<int> two = SKTools.GetRandomList(list, 2);
            Assert.True(two.Count == 2 && two[0] != two[1] && list.Count == 10);
            Assert.Contains(SKTools.GetRandom(list), list);
            // The choices are separated by "|||".
            Assert.Contains("a|||b".GetRandomString(), new[] { "a", "b" });
            // The three clocks are compared against local DateTime.Now taken as Unix seconds,
            // within a five-second window. Days and milliseconds are first converted back to
            // seconds.
            double now = (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.InRange(SKTools.GetCurrentTime() - now, 0, 5);
            Assert.InRange(SKTools.GetCurrentTimeInDays() * 86400 - now, 0, 5);
            Assert.InRange(SKTools.GetCurrentTimeInMills() / 1000 - now, 0, 5);

            GameObject go = new GameObject("t");
            Text text = go.AddComponent<Text>();
            // A literal backslash-n in the text becomes Environment.NewLine.
            go.SetText("a\\nb");
            Assert.Equal("a" + Environment.NewLine + "b", text.text);
            // 3725 seconds is 62 minutes 5 seconds. The text shows the minutes within the hour,
            // 02, and the seconds, 05.
            text.SetTimeText("T", 3725);
            Assert.Equal("T02:05", text.text);
            // The number is shortened first, then put into the {0} of the format. Without a
            // format, just the short form is shown.
            text.SetNumberText(1500, "x{0}");
            Assert.Equal("x1.5K", text.text);
            text.SetNumberText(2500000);
            Assert.Equal("2.5M", text.text);
            // Unlike AnalysisPowerForInt, the power here is any power of ten: -12345 gives -1.2345
            // and 4. 0.05 gives 5 and -2, rounded because of float error. 0 gives 0 and 0.
            SKTools.ToScientificCount(-12345, out float n, out int p);
            Assert.Equal((-1.2345f, 4), (n, p));
            SKTools.ToScientificCount(0.05f, out n, out p);
            Assert.Equal((5f, -2), ((float)Math.Round(n, 4), p));
            SKTools.ToScientificCount(0, out n, out p);
            Assert.Equal((0f, 0), (n, p));
            Assert.True(SKTools.ColorHx16toRGB("FFFF00") == new Color(1, 1, 0, 1));
            // ToPower divides by ten to the given power: 12345 over 10³ is 12.345. The power 40
            // yields 0.
            SKTools.ToPower(12345, 3, out float pow);
            SKTools.ToPower(1, 40, out float tiny);
            Assert.Equal((12.345f, 0f), (pow, tiny));
        }

        [Fact]
        public void ResourceFilesAreWrittenReadAndDeletedInAFolder()
        {
            // The folder is two levels deep under a fresh name, so the final delete of its parent
            // removes everything made here.
            string dir = Path.Combine(Path.GetTempPath(), "rm-" + Guid.NewGuid().ToString("N"), "sub");
            ResourceManager.CreateFile(dir);
            ResourceManager.CreateFile(dir, "save", "{\"a\":1}");
            Assert.Equal("{\"a\":1}", ResourceManager.LoadFile(dir, "save"));
            ResourceManager.DeleteFile(dir, "save");
            Assert.Null(ResourceManager.LoadFile(dir, "save"));
            // LoadImageByte finds the file by name plus ".png". A missing image gives null, as a
            // missing or deleted save file does.
            File.WriteAllBytes(Path.Combine(dir, "icon.png"), new byte[] { 137, 80 });
            Assert.Equal(new byte[] { 137, 80 }, ResourceManager.LoadImageByte(dir, "icon"));
            Assert.Null(ResourceManager.LoadImageByte(dir, "none"));
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }

        [Fact]
        public void TexturesAndAtlasSpritesLoadByName()
        {
            Assert.Equal(new[] { "bg", "cn", "l1", "p1" }, new[] { UGUITexture.Getexture("bg"), UGUITexture.GetFlagTexture("cn"),
                UGUITexture.GetLineTexture("l1"), UGUITexture.GetPenTexture("p1") }.Select(t => t.name));
            Sprite s = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Sight, "aim_98k");
            Assert.Equal("aim_98k", s.name);
            // A second lookup returns the same Sprite instance.
            Assert.Same(s, UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Sight, "aim_98k"));
        }

        [Fact]
        public void PrefsRoundTripThroughJson()
        {
            // The current prefs are kept as JSON and restored at the end, so the Clear below does
            // not lose the game's save.
            string saved = MTPlayerPrefs.ToJson();
            MTPlayerPrefs.SetInt("i", 3);
            MTPlayerPrefs.SetFloat("f", 1.5f);
            MTPlayerPrefs.SetString("s", "x");
            string json = MTPlayerPrefs.ToJson();
            MTPlayerPrefs.Clear();
            Assert.False(MTPlayerPrefs.HasKey("i"));
            MTPlayerPrefs.Serialize(json);
            Assert.Equal((3, 1.5f, "x"), (MTPlayerPrefs.GetInt("i"), MTPlayerPrefs.GetFloat("f"), MTPlayerPrefs.GetString("s")));
            // Reading a key as the wrong type returns the supplied default.
            Assert.Equal((7, "d"), (MTPlayerPrefs.GetInt("s", 7), MTPlayerPrefs.GetString("i", "d")));
            MTPlayerPrefs.Serialize(saved);
        }

        [Fact]
        public void ConfigPicksTheChineseStringsWhenTheLanguageConvertsToChinese()
        {
            string english = StringTemplate.Tem("@1004").text;
            try
            {
                // Turning english into chinese and reloading makes the same key return the Chinese
                // chapter format.
                ConfigManager.onLanguageConvert = lang => lang == "english" ? "chinese" : lang;
                ConfigManager.Reset();
                Assert.Equal("第{0}章", StringTemplate.Tem("@1004").text);
            }
            finally
            {
                ConfigManager.onLanguageConvert = null;
                ConfigManager.Reset();
                // The game caches the tables' rows; they are taken again as at start.
                foreach (string f in new[] { "lis_MapTemp", "lis_WeaponTemp" }) typeof(GameArchives).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                // lis_ExpTemplate is given a freshly built list, while the other two caches are
                // set to null.
                typeof(GameArchives).GetField("lis_ExpTemplate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ExpTemplate.Lis());
            }
            Assert.Equal(english, StringTemplate.Tem("@1004").text);
        }

        [Fact]
        public void TemplateTablesListMapAndLookUpByKey()
        {
            // Dic and Lis hold the same rows in the same order. Lis with a key returns just that
            // row.
            Assert.Equal(MapTemplate.Dic().Values, MapTemplate.Lis());
            Assert.Equal(new[] { "b_1" }, MapTemplate.Lis("b_1").Select(m => m.key));
            Assert.Equal(("Entities/Prefabs/map/map_2", 1002), (MapTemplate.Tem("1_2").LevelPrefab, MapTemplate.Dic()["b_2"].LevelIndex));
            // A lookup with the extra argument "x" finds no row.
            Assert.Null(MapTemplate.Tem("1_2", "x"));
            // A message row's text is the very object from the string table, not a copy.
            Assert.Same(StringTemplate.Tem("@1019"), MessageTemplate.Tem("1").text);
            Assert.Equal(3, WeaponTemplate.Lis().Count);
        }

        [Fact]
        public void ExperienceLevelsUpMarksTheLevelAndUnlocks()
        {
            InProcess.Game();
            (int exp, ExpTemplate temp) = (GameArchives.PlayerExp, GameArchives.PlayerExpTemp);
            // Experience is reset to level 1 with nothing pending, so the level-ups below start
            // from a known point.
            GameArchives.PlayerExp = 0;
            GameArchives.PlayerExpTemp = GameArchives.GetExpTemp();
            GameArchives.SetUpLevelExpTemp();
            Assert.Null(GameArchives.GetUpLevelExpTemp());

            // 120 experience gives one level-up, to level 2, which raises the saved lock level to
            // 2.
            Assert.Equal(1, GameArchives.AddExp(120));
            Assert.Equal(("2", "2"), (GameArchives.GetExpTemp().key, GameArchives.GetUpLevelExpTemp().key));
            Assert.Equal(0.1333f, GameArchives.GetExpProgress(), 3);
            Assert.Equal(2, PlayerPrefs.GetInt("UnClock-LockLevel"));
            // 5000 more gives two level-ups, to level 4. The saved experience stops at 1000 and
            // progress is full.
            Assert.Equal(2, GameArchives.AddExp(5000));
            Assert.Equal((1000, "4", 1f), (PlayerPrefs.GetInt("GA-PlayerExp"), GameArchives.GetUpLevelExpTemp().key, GameArchives.GetExpProgress()));
            Assert.Equal((2, 2), (PlayerPrefs.GetInt("UnClock-AwardLevel"), PlayerPrefs.GetInt("UnClock-GoldLevel")));

            // After this call all three unlock counters are 0. UpdateUnclock then sets each back
            // to 2.
            GameArchives.UnclockObjectives("gift", "1,0,2,0,4,0");
            Assert.Equal(0, PlayerPrefs.GetInt("UnClock-LockLevel") + PlayerPrefs.GetInt("UnClock-AwardLevel") + PlayerPrefs.GetInt("UnClock-GoldLevel"));
            GameArchives.UpdateUnclock();
            Assert.Equal((2, 2, 2), (PlayerPrefs.GetInt("UnClock-LockLevel"), PlayerPrefs.GetInt("UnClock-AwardLevel"), PlayerPrefs.GetInt("UnClock-GoldLevel")));
            (GameArchives.PlayerExp, GameArchives.PlayerExpTemp) = (exp, temp);
            GameArchives.SetUpLevelExpTemp();
        }

        [Fact]
        public void FastestTimeKeepsOnlyABetterRecord()
        {
            InProcess.Game();
            TimeSpan old = GameArchives.PlayerFastestTime;
            // With zero stored there is no record. 60 s is kept, 90 s is slower and rejected, and
            // 30 s replaces it.
            GameArchives.PlayerFastestTime = TimeSpan.Zero;
            Assert.True(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(60)));
            Assert.False(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(90)));
            Assert.True(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(30)));
            // The record is saved as its tick count in string form.
            Assert.Equal(TimeSpan.FromSeconds(30).Ticks.ToString(), PlayerPrefs.GetString("GA-PlayerFastestTime"));
            GameArchives.PlayerFastestTime = old;
        }

        [Fact]
        public void KillsWithTheWeaponUnlockItsSkinAndFlagIt()
        {
            InProcess.Game();
            // The equipped weapon, skin count, kill count and flag are remembered. 98k is equipped
            // and the skin, kills and flag are cleared.
            string weapon = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
            int flag = PlayerPrefsManager.GetInt("HaveNewUnlockSkin");
            GoodsManager.UseGoods(GoodsType.Weapon, "98k");
            int owned = GoodsManager.GetCount(GoodsType.WeaponSkin, "98k_1");
            GoodsManager.AddGoods(GoodsType.WeaponSkin, "98k_1", -owned);
            int kills = GoodsManager.GetCount(GoodsType.UnlockCondition, "BulletKill_98k");
            GoodsManager.AddGoods(GoodsType.UnlockCondition, "BulletKill_98k", -kills);
            PlayerPrefsManager.SetInt("HaveNewUnlockSkin", 0);

            // Two kills are not enough. The third kill unlocks 98k_1 and raises the new-skin flag.
            GameArchives.AddUnlockCondition(UnlockCondition.BulletKill, 2);
            Assert.False(GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, "98k_1") || GameArchives.HaveNewUnlockSkin);
            GameArchives.AddUnlockCondition(UnlockCondition.BulletKill);
            Assert.True(GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, "98k_1") && GameArchives.HaveNewUnlockSkin);

            // Three kills and one skin were added here, so these deltas put both counts back to
            // their earlier values.
            GoodsManager.AddGoods(GoodsType.UnlockCondition, "BulletKill_98k", kills - 3);
            GoodsManager.AddGoods(GoodsType.WeaponSkin, "98k_1", owned - 1);
            PlayerPrefsManager.SetInt("HaveNewUnlockSkin", flag);
            GoodsManager.UseGoods(GoodsType.Weapon, weapon);
        }

        [Fact]
        public void LevelAndChapterCountersAdvanceAndCountThePass()
        {
            InProcess.Game();
            (int level, int chapter) = (GameArchives.LevelIndex, GameArchives.ChapterIndex);
            // The pass counter's key is made from the equipped weapon's name.
            string pass = "PassChapter_" + GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
            int passed = GoodsManager.GetCount(GoodsType.UnlockCondition, pass);
            // Each call moves its index up by one, and finishing a chapter also adds one pass. All
            // three are set back afterwards.
            GameArchives.AddLevelIndex();
            GameArchives.AddChapterIndex();
            Assert.Equal((level + 1, chapter + 1, passed + 1), (GameArchives.LevelIndex, GameArchives.ChapterIndex, GoodsManager.GetCount(GoodsType.UnlockCondition, pass)));
            PlayerPrefsManager.SetInt("GA-LevelIndex", level);
            PlayerPrefsManager.SetInt("GA-ChapterIndex", chapter);
            GoodsManager.AddGoods(GoodsType.UnlockCondition, pass, -1);
        }
    }
}
