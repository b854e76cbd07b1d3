/*
 * Tests home-screen features in two ways: some tests start a separate GameProcess, feed it
 * scripted commands and read back its printed "screen" dumps, console output and saved prefs,
 * while others run the game inside this process through InProcess and EngineHost and read live
 * objects. Helpers edit the saved playerprefs.json between runs, for example moving a time key
 * back to fake an absence, and split the output into one snapshot per screen. In-process tests
 * share the game's static state. They therefore read the starting level and gold, assert changes
 * from those values, and restore gold and SDK settings in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using MobileSdk;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Home upgrades, offline earnings, the rpg button, the weapon screen, toasts and ads.</summary>
    public class HomeTests
    {
        /// <summary>
        /// Presses the touch panel, holds it half a second and releases it, which fires one shot in
        /// the scripted tests.
        /// </summary>
        static readonly string[] Shot = { "down TouchPanel", "wait 0.5", "up" };

        /// <summary>Edits the saved prefs between runs, as a phone's clock and play would leave them.</summary>
        static void EditPrefs(GameProcess game, Action<JsonObject> edit)
        {
            // The prefs file lives in the process's data directory, so an edit made here takes
            // effect on the next Run, not on one already finished.
            string path = Path.Combine(game.DataDir, "playerprefs.json");
            // The whole file is parsed as one JSON object, the callback changes it in place, and
            // the whole object is written back.
            JsonObject prefs = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            edit(prefs);
            File.WriteAllText(path, prefs.ToJsonString());
        }

        /// <summary>Moves a saved time key back by the given seconds (an absence of that length).</summary>
        static void Age(GameProcess game, string key, double seconds) => EditPrefs(game, p =>
            p[key] = (long.Parse((string)p[key]) - (long)(seconds * TimeSpan.TicksPerSecond)).ToString());

        /// <summary>What each `screen` of the last run printed, in order.</summary>
        static string[] Screens(GameProcess game) => game.Output.Split("> screen\n").Skip(1)
            .Select(s => s.IndexOf("\n> ", StringComparison.Ordinal) is int i && i >= 0 ? s.Substring(0, i + 1) : s).ToArray();

        /// <summary>
        /// Takes the digits of the first tx_Currency label in a dump; for example `tx_Currency
        /// "64"` gives "64". When no label matches, a failed Match yields an empty group value, so
        /// the result is an empty string.
        /// </summary>
        static string Gold(string screen) => Regex.Match(screen, "tx_Currency \"(\\d+)\"").Groups[1].Value;

        /// <summary>
        /// Part is escaped so that brackets and braces in log lines such as "[Haptic] Medium" match
        /// literally; non-overlapping occurrences are counted.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        /// <summary>
        /// Uses the localized text for a key, so toast checks follow the text table rather than
        /// hard-coded wording.
        /// </summary>
        static string Tem(string key) => StringTemplate.Tem(key).text;

        // In-process helpers.
        static void Click(string name)
        {
            // Find goes through Program.FindActive, so a missing or inactive object gives null and
            // produces the readable failure below; the 0.1 s wait lets the click's effects run
            // before the caller checks them.
            GameObject go = InProcess.Find(name);
            Assert.True(go != null, name + " is not shown");
            EngineHost.Click(go);
            InProcess.Wait(0.1f);
        }

        static bool Shown(string name) => InProcess.Find(name) != null;

        /// <summary>
        /// Returns the text of the first PopupTipsPanel that has a child named "Text", or null when
        /// no toast is up.
        /// </summary>
        static string Toast() => Object.FindObjectsOfType<PopupTipsPanel>()
            .Select(p => p.transform.Find("Text")?.GetComponent<Text>().text).FirstOrDefault(t => t != null);

        static int GoldCount => Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold).i_Count;

        /// <summary>
        /// Reaches the target balance by adding or spending only the difference through
        /// CurrencyManager, so balance events and saved gold change as they do in play; going from
        /// 120 to 50 spends 70.
        /// </summary>
        static void SetGold(int gold)
        {
            CurrencyManager cm = Singleton<CurrencyManager>.Instance;
            if (gold > GoldCount) cm.Add(CurrencyType.Gold, gold - GoldCount, "test");
            else cm.Use(CurrencyType.Gold, GoldCount - gold, "test");
        }

        /// <summary>
        /// The body reads the captured log while it runs; finally puts the original writer back
        /// even when an assertion throws, so later tests print normally.
        /// </summary>
        static void WithConsole(Action<StringWriter> body)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { body(log); }
            finally { Console.SetOut(console); }
        }

        [Fact]
        public void DamageUpgradeSpendsThePriceOrAWatchedVideoAndTheNextBulletHitsHarder()
        {
            InProcess.Game();
            int Level() => GoodsManager.GetCount(GoodsType.AttributeLevel, "WeaponDamage");
            int level = Level(), gold = GoldCount;
            // Expected price of the next level, rounded to a multiple of ten with halves rounded
            // up: at level 1 it is 50·2^1.3 ≈ 123.1, /10 = 12.31, which rounds to 12 and gives
            // 120.
            int price = (int)Math.Round(50 * Math.Pow(level + 1, 1.3) / 10, MidpointRounding.AwayFromZero) * 10;
            // Gold is set before the scene reloads, so the home panel prices the level and shows
            // its buttons with exactly this balance.
            SetGold(price);
            InProcess.Game();
            HomePanel home = Object.FindObjectOfType<HomePanel>();
            Assert.Equal((price.ToString(), "Lv." + (level + 1)), (home.tx_d_price.text, home.tx_d_level.text));
            Assert.False(GameScene.Instance.ps_LevelUp.IsAlive());

            // Paying exactly the price leaves 0 gold, so the gold button hides and only the video
            // button is left.
            Click("btn_UpDamage");
            Assert.Equal((level + 1, 0, "Lv." + (level + 2)), (Level(), GoldCount, home.tx_d_level.text));
            Assert.True(GameScene.Instance.ps_LevelUp.IsAlive());
            Assert.False(Shown("btn_UpDamage"));
            try
            {
                // With the second flag false, the video does not grant the upgrade: the level
                // stays the same and the @adsfail toast shows.
                MobileSdkStandIn.SetRewardedVideo(true, false);
                Click("btn_Ads_UpDamage");
                Assert.Equal((level + 1, Tem("@adsfail")), (Level(), Toast()));
                MobileSdkStandIn.SetRewardedVideo(true, true);
                Click("btn_Ads_UpDamage");
                Assert.Equal((level + 2, 0), (Level(), GoldCount));
            }
            finally
            {
                // The SDK setting outlives this test, so it is put back to a completed video even
                // when an assertion fails.
                MobileSdkStandIn.SetRewardedVideo(true, true);
            }

            // Gold spent after the panel priced the level: the gold button refuses.
            SetGold(100000);
            // The scene reloads while gold is high, so btn_UpDamage is shown; otherwise the Click
            // below would fail its "not shown" check before testing the refusal.
            InProcess.Game();
            SetGold(0);
            Click("btn_UpDamage");
            Assert.Equal((level + 2, Tem("@1019")), (Level(), Toast()));

            // A half-second press at screen centre fires one bullet.
            EngineHost.PointerDown(InProcess.Find("TouchPanel"), new Vector2(540, 960));
            InProcess.Wait(0.5f);
            EngineHost.PointerUp();
            InProcess.Wait(0.1f);
            // Damage is 90 plus 20 per level; at level 3 that is 90 + 60 = 150.
            Assert.Equal(90 + 20 * (level + 2), Object.FindObjectOfType<BulletController>().f_Damage);
            InProcess.Wait(6);
            // Puts back the gold this test found at its start.
            SetGold(gold);
        }

        [Fact]
        public void OfflineUpgradeSpendsItsPriceOrAVideoAndRaisesTheOfflineGold()
        {
            GameProcess game = new GameProcess();
            // The gold tap is followed by the video tap, with a dump after each.
            game.Run("wait 2", "tap btn_UpOffline", "wait 0.5", "screen", "tap btn_Ads_UpOffline", "wait 0.5", "screen", "pause");
            string[] s = Screens(game);
            Assert.Contains("tx_o_level \"Lv.2\"", s[0]);
            Assert.Contains("btn_Ads_UpOffline", s[0]);
            Assert.DoesNotContain("btn_UpOffline", s[0]);
            Assert.Equal("10", Gold(s[0]));
            Assert.Contains("tx_o_level \"Lv.3\"", s[1]);
            Assert.Equal("10", game.Pref("Currency_Gold"));
            // The saved level count is one below the label, because the label shows count + 1: the
            // pref reads 2 while the label reads Lv.3.
            Assert.Equal("2", game.Pref("Count-AttributeLevel-OfflineEarnings"));

            // Ten minutes away pay 11 minutes at 1.3 + 2 x 0.2 gold each.
            Age(game, "OfflineEarnings", 600);
            // The moved time key is read when this new run starts, so the earnings panel appears
            // at once.
            game.Run("wait 2", "screen");
            // Eleven minutes at 1.7 gold each is 18.7, shown truncated as 18.
            Assert.Contains("tx_Earnings \"18\"", Screens(game)[0]);
        }

        [Fact]
        public void SettingsButtonFansTheGroupInAndOut()
        {
            GameProcess game = new GameProcess();
            game.Run("wait 2", "screen", "tap btn_Setting", "wait 0.1", "screen", "wait 0.5", "screen",
                "tap btn_Setting", "wait 0.5", "screen");
            // The first s_CanvasGroup alpha in each dump is taken; the value is then expected to
            // be 0 before, partway 0.1 s into the fade, 1 once it is out, and 0 after the second
            // tap.
            string[] alpha = Screens(game).Select(s => Regex.Match(s, "s_CanvasGroup alpha=([\\d.]+)").Groups[1].Value).ToArray();
            Assert.Equal("0", alpha[0]);
            // Parsed with the invariant culture so that "0.5" reads the same on any machine.
            Assert.InRange(float.Parse(alpha[1], System.Globalization.CultureInfo.InvariantCulture), 0.01f, 0.99f);
            Assert.Equal(new[] { "1", "0" }, alpha.Skip(2));
        }

        [Fact]
        public void OfflineEarningsPayTheAbsenceOnceAndDoubleAfterAVideo()
        {
            GameProcess game = new GameProcess();
            game.Run("wait 2", "pause");
            // The time key was saved by the pause, and moving it back ten minutes makes the next
            // resume see that absence.
            Age(game, "OfflineEarnings", 600);
            game.Run("resume", "wait 2", "screen", "tap btn_OK", "wait 3", "screen", "pause", "resume", "wait 2", "screen", "pause");
            string[] s = Screens(game);
            Assert.Contains("OfflineEarningsPanel(Clone)", s[0]);
            // At level 1, eleven minutes at 1.3 gold each is 14.3, truncated to 14.
            Assert.Contains("tx_Earnings \"14\"", s[0]);
            Assert.DoesNotContain("OfflineEarningsPanel", s[1]);
            // This is 14 added to the 50 gold the fresh save holds (50 is also the first gold
            // count the toast test reads).
            Assert.Equal("64", Gold(s[1]));
            // A resume straight after the pause opens nothing.
            Assert.DoesNotContain("OfflineEarningsPanel", s[2]);

            // Counted up to six hours: 360 x 1.3f, truncated.
            Age(game, "OfflineEarnings", 30000);
            game.Run("resume", "wait 2", "screen", "tap btn_double", "wait 3", "screen");
            s = Screens(game);
            // Because 1.3f is slightly below 1.3, 360 × 1.3f comes out just under 468 and
            // truncates to 467.
            Assert.Contains("tx_Earnings \"467\"", s[0]);
            Assert.Contains("[Ads] rewarded video watched", game.Output);
            // The doubled amount, 934, added to the 64 already held gives 998.
            Assert.Equal("998", Gold(s[1]));
            // After the earnings are collected and with no pause in this run, the time key is
            // absent from the saved prefs.
            Assert.Null(game.Pref("OfflineEarnings"));
        }

        [Fact]
        public void RpgButtonGivesThreeRocketsForFortyPartsOrAVideoThenTheWeaponReturns()
        {
            // The save starts one part short of the 40 the rpg needs.
            GameProcess game = GameProcess.WithSave("\"Count-WeaponDebris-rpg\":{\"i\":39}");
            // Each rocket is one shot followed by twelve seconds for the flight and its explosion.
            string[] rocket = GameProcess.Cmds(Shot, "wait 12");
            game.Run(GameProcess.Cmds("wait 2", "screen", Shot, "wait 6", "screen", "tap btn_Self", "wait 1", "screen",
                rocket, rocket, rocket, "tap btn_next", "wait 3", "screen", "tap btn_Self", "wait 1", "screen"));
            string[] s = Screens(game);
            Assert.Contains("go_AdsImage", s[0]);
            // The kill brought the fortieth part: no video needed.
            Assert.DoesNotContain("go_AdsImage", s[1]);
            Assert.Contains("slider_bullet", s[2]);
            Assert.Contains("sp_Sight sprite=aim_rpg", s[2]);
            // Splitting on the shot sound gives one more piece than there are rpg shots, so 4
            // pieces means 3 rockets; each later piece must contain the bomb sound of that rocket.
            string[] flights = game.Output.Split("[Sound] shot_rpg");
            Assert.Equal(4, flights.Length);
            Assert.All(flights.Skip(1), f => Assert.Contains("[Sound] bomb", f));
            Assert.Contains("sp_Sight sprite=aim_98k", s[3]);
            Assert.Contains("go_Rpg", s[3]);
            Assert.DoesNotContain("slider_bullet", s[3]);
            Assert.Contains("[Ads] rewarded video watched", game.After("tap btn_Self"));
            Assert.Contains("sp_Sight sprite=aim_rpg", s[4]);
            // The pref reads 3 after the second grant; Use-Weapon stays on the 98k because the rpg
            // is only lent.
            Assert.Equal("3", game.Pref("Count-RewardWeapons-rpg"));
            Assert.Equal("98k", game.Pref("Use-Weapon"));
        }

        [Fact]
        public void WeaponScreenUnlocksBrowsesBuysAndEquips()
        {
            GameProcess game = GameProcess.WithSave("\"Count-WeaponDebris-awm\":{\"i\":3}");
            // Dumps, in order: the opened screen, after the video get, the first 98k skin, after
            // the unlock tap, after buying without gold, after the ads gold and a second buy, and
            // after OK.
            game.Run("wait 2", "tap btn_weapon", "wait 1", "screen", "tap btn_adsget", "wait 0.5", "screen",
                "tap btn_Left", "wait 1", "tap tg_Skin/1", "screen", "tap btn_unlock", "screen",
                "tap tg_Skin/2", "tap btn_buy", "screen", "tap btn_adsgold", "wait 3", "tap btn_buy", "wait 0.5", "screen",
                "tap btn_ok", "wait 1", "screen");
            string[] s = Screens(game);
            // Full awm parts: the screen opens on it, offering the video.
            Assert.Contains("btn_adsget", s[0]);
            Assert.Contains("tx_SkinName \"AWM Classic\"", s[1]);
            Assert.Contains("btn_ok", s[1]);
            Assert.Contains("tx_SkinName \"98K Hunter\"", s[2]);
            Assert.Contains("tx_Tips \"Kill 3 targets with this weapon\"", s[2]);
            Assert.Contains("tx_progress \"0/3\"", s[2]);
            // A locked skin's unlock tap shows the @1023 toast.
            Assert.Contains("Text \"" + Tem("@1023") + "\"", s[3]);
            Assert.Contains("tx_buy_price \"100\"", s[4]);
            // Buying the 100-gold skin without enough gold shows the @1019 toast.
            Assert.Contains("Text \"" + Tem("@1019") + "\"", s[4]);
            Assert.Equal("100", Gold(s[5]));
            Assert.Contains("btn_ok", s[5]);
            Assert.DoesNotContain("WeaponPanel", s[6]);
            Assert.Equal("1", game.Pref("Count-Weapon-awm"));
            Assert.Equal("98k", game.Pref("Use-Weapon"));
            Assert.Equal("98k_2", game.Pref("Use-WeaponSkin"));
        }

        [Fact]
        public void HomeBadgeShowsForAnAffordableGoldSkinOrFullParts()
        {
            GameProcess game = new GameProcess();
            // The "key a" command raises gold from 50 to 150, as the toast test shows, which makes
            // the 100-gold skin affordable; buying it then clears the badge.
            game.Run("wait 2", "screen", "key a", "wait 3", "screen", "tap btn_weapon", "wait 1", "tap btn_buy",
                "tap btn_Home", "wait 1", "screen");
            string[] s = Screens(game);
            Assert.DoesNotContain("go_NewWeaponTips", s[0]);
            Assert.Contains("go_NewWeaponTips", s[1]);
            Assert.Equal("1", game.Pref("Count-WeaponSkin-98k_2"));
            Assert.DoesNotContain("go_NewWeaponTips", s[2]);

            // Uses the same {"i": n} shape in which WithSave stores counts.
            EditPrefs(game, p => p["Count-WeaponDebris-awm"] = new JsonObject { ["i"] = 3 });
            game.Run("wait 2", "screen");
            Assert.Contains("go_NewWeaponTips", Screens(game)[0]);
        }

        [Fact]
        public void KillsAndChaptersWithTheWeaponUnlockItsSkinsAndRaiseTheBadge()
        {
            // Two kills and one chapter already made with the 98k.
            GameProcess game = GameProcess.WithSave("\"Count-UnlockCondition-BulletKill_98k\":{\"i\":2},\"Count-UnlockCondition-PassChapter_98k\":{\"i\":1}");
            // Winning the chapter adds the kill and chapter that unlock skins 1 and 3.
            game.Run(GameProcess.Cmds("wait 2", GameProcess.WinChapter, "tap btn_next", "wait 3", "screen", "tap btn_weapon", "wait 1", "screen",
                "tap btn_Home", "wait 1", "screen"));
            string[] s = Screens(game);
            Assert.Equal("1", game.Pref("Count-WeaponSkin-98k_1"));
            Assert.Equal("1", game.Pref("Count-WeaponSkin-98k_3"));
            Assert.Contains("go_NewWeaponTips", s[0]);
            // In a dump, a lock line indented directly under the skin entry marks that skin as
            // locked.
            Assert.DoesNotContain("wepskin_98k_1\n          lock", s[1]);
            Assert.DoesNotContain("wepskin_98k_3\n          lock", s[1]);
            Assert.Contains("wepskin_98k_2\n          lock", s[1]);
            // Opening the weapon screen clears the new-skin flag, which also hides the badge on
            // the way home.
            Assert.Null(game.Pref("HaveNewUnlockSkin"));
            Assert.DoesNotContain("go_NewWeaponTips", s[2]);
        }

        [Fact]
        public void ToastsShowUnderTheTopCanvasAndGoAndTheGoldLabelCounts()
        {
            GameProcess game = new GameProcess();
            // Thirty dumps 0.1 s apart follow the gold label while it counts up.
            string[] watch = Enumerable.Range(0, 30).SelectMany(i => new[] { "wait 0.1", "screen" }).ToArray();
            game.Run(GameProcess.Cmds("wait 2", "key a", watch,
                "tap btn_weapon", "wait 1", "tap btn_Right", "wait 1", "tap btn_unlock", "wait 0.3", "screen", "wait 2", "screen",
                "tap btn_Home", "wait 1", "down TouchPanel", "wait 0.5", "drag 540 1200", "wait 2", "up", "wait 1.5", "screen",
                "wait 4", "screen", "key n", "wait 1.5", "screen", "wait 3", "screen"));
            string[] s = Screens(game);
            int[] gold = s.Take(30).Select(x => int.Parse(Gold(x))).ToArray();
            Assert.Equal((50, 150), (gold[0], gold[29]));
            Assert.Contains(gold, g => g > 50 && g < 150);
            // OrderBy is stable, so equality holds only when the values never go down.
            Assert.Equal(gold.OrderBy(g => g), gold);

            s = s.Skip(30).ToArray();
            // Canvas_Top is at two spaces, then any number of its four-space children, then the
            // toast directly under it with its Text.
            Assert.Matches("  Canvas_Top\n(    .*\n)*    PopupTipsPanel\\(Clone\\)\n      Text \"" + Tem("@1023") + "\"", s[0]);
            Assert.DoesNotContain("PopupTipsPanel", s[1]);
            Assert.Matches("    TopParent\n      PopupHeadShotPanel\\(Clone\\)", s[2]);
            Assert.DoesNotContain("PopupHeadShotPanel", s[3]);
            Assert.Matches("    PopupStarPanel\\(Clone\\)\n      Text \"(Perfect!|Amazing!|Great shot!)\"", s[4]);
            Assert.DoesNotContain("PopupStarPanel", s[5]);
        }

        [Fact]
        public void InterstitialBannerUnavailableVideoAnalyticsAndHapticsGoThroughTheSdk()
        {
            InProcess.Game();
            // The interstitial check later waits until 31 s after this start time.
            DateTime start = DateTime.Now;
            int chapter = GameArchives.ChapterIndex, gold = GoldCount;
            SetGold(0);
            InProcess.Game();
            // Taps the panel with no hold, then fakes the finished chapter through the saved index
            // only while btn_home is clicked, and restores the real index right away.
            void HomeFromChapter(int c)
            {
                EngineHost.PointerDown(InProcess.Find("TouchPanel"), new Vector2(540, 960));
                EngineHost.PointerUp();
                InProcess.Wait(2);
                PlayerPrefsManager.SetInt("GA-ChapterIndex", c);
                Click("btn_home");
                PlayerPrefsManager.SetInt("GA-ChapterIndex", chapter);
                InProcess.Wait(2);
            }
            WithConsole(log =>
            {
                try
                {
                    MobileSdkStandIn.SetSubscribed(true);
                    // Subscribing hides the banner at once.
                    Assert.Contains("[Ads] banner hidden", log.ToString());

                    // An unavailable video is reported and shown once in a row per ad.
                    MobileSdkStandIn.SetRewardedVideo(false, true);
                    Click("btn_Ads_UpDamage");
                    // Fails is read after the first damage click, so it already includes that
                    // click's report.
                    int fails = Count(log.ToString(), "[Analytics] rewardedVideoFail_ {action=fail,reason=notready");
                    Click("btn_Ads_UpOffline");
                    Assert.Equal(Tem("@adsunload"), Toast());
                    Click("btn_Ads_UpOffline");
                    // The second offline click in a row adds no report; a click on the other ad
                    // adds one again.
                    Assert.Equal(fails + 1, Count(log.ToString(), "reason=notready"));
                    Click("btn_Ads_UpDamage");
                    Assert.Equal(fails + 2, Count(log.ToString(), "reason=notready"));
                    MobileSdkStandIn.SetRewardedVideo(true, true);

                    // A video cooldown stored before the device's language changed still reads back.
                    InProcess.InCulture("ko-KR", () => Singleton<AdsManager>.Instance.SetRewardVideoCD("test"));
                    InProcess.InCulture("en-US", () => Assert.True(Singleton<AdsManager>.Instance.IsRewardVideoCD("test")));

                    // Haptics within 0.05 s of the last are dropped.
                    Thread.Sleep(100);
                    int haptics = Count(log.ToString(), "[Haptic] Medium");
                    GameScene.Instance.PopupTips();
                    GameScene.Instance.PopupTips();
                    Assert.Equal(haptics + 1, Count(log.ToString(), "[Haptic] Medium"));
                    Thread.Sleep(100);
                    GameScene.Instance.PopupTips();
                    Assert.Equal(haptics + 2, Count(log.ToString(), "[Haptic] Medium"));

                    // Interstitials need 30 s since the last ad, chapter 4 and no subscription.
                    Thread.Sleep(Math.Max(0, (int)(start.AddSeconds(31) - DateTime.Now).TotalMilliseconds));
                    // Still subscribed, so no interstitial even at chapter 4.
                    HomeFromChapter(4);
                    Assert.DoesNotContain("interstitial shown", log.ToString());
                    MobileSdkStandIn.SetSubscribed(false);
                    // Unsubscribing makes the banner show again as the last log line.
                    Assert.EndsWith("[Ads] banner shown", log.ToString().TrimEnd());
                    HomeFromChapter(3);
                    Assert.DoesNotContain("interstitial shown", log.ToString());
                    HomeFromChapter(4);
                    HomeFromChapter(4);
                    // The second chapter-4 return comes within 30 s of the first ad, so only one
                    // interstitial is shown.
                    Assert.Equal(1, Count(log.ToString(), "[Ads] interstitial shown"));
                    Assert.Contains("[Analytics] ads_interstitial {chapter=4,type=finish,action=start,from=chapter_end}", log.ToString());
                }
                finally
                {
                    // Resets every setting this test touched, even on failure, because the next
                    // in-process test shares them.
                    MobileSdkStandIn.SetRewardedVideo(true, true);
                    MobileSdkStandIn.SetSubscribed(false);
                    PlayerPrefsManager.SetInt("GA-ChapterIndex", chapter);
                    SetGold(gold);
                }
            });
        }
    }
}
