using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Playing a chapter from the start: launch, home, aim, fire, hits and kills, props, levels, chapter end.</summary>
    public class ChapterTests
    {
        // Drag points that aim the scope (eye at 0,1,0 looking along +z, 7 degrees per 432 px across
        // and 768 px up) at the first map's targets at z=30 and the props of maps 2 and 3.
        const string Man1 = "540 1023", Man2 = "246 1023", Head1 = "540 1169", Man3 = "834 1023";
        const string Balloon = "374 1586", Crate = "374 1313", Bomb1 = "840 1003", Bomb2 = "384 832";
        // Halfway along the walker's path (x -3.5 to -1.8 at z=32): only a moving walker is there.
        const string Walker = "248 1019";

        /// <summary>Press, let the scope open, drag to the point, hold while the aim settles, release.</summary>
        static string[] Shot(string at, double after = 6) =>
            new[] { "down TouchPanel", "wait 0.3", "drag 520 960", "drag " + at, "wait 1.5", "up", "wait " + after };

        /// <summary>Starts the chapter with a release before the scope opens, then ends the level by key.</summary>
        static readonly string[] SkipLevel = { "down TouchPanel", "up", "wait 1", "key n", "wait 5" };

        /// <summary>Runs the commands after the loading; fails on any logged exception.</summary>
        static string Play(GameProcess game, params object[] parts)
        {
            game.Run(GameProcess.Cmds("wait 2", GameProcess.Cmds(parts)));
            Assert.DoesNotContain("[Exception]", game.Output);
            return game.Output;
        }

        /// <summary>The output split at each `screen`: [0] before the first, [i] from screen i on.</summary>
        static string[] Parts(string output) => output.Split("> screen\n");

        /// <summary>A returning player's save at the start of the given chapter with 500 gold.</summary>
        static GameProcess Saved(int chapter, string more = "") => GameProcess.WithSave(
            "\"Init-1.0.8(0)\":{\"i\":1},\"GA-LoginTimes\":{\"i\":4},\"GA-LastLoginDate\":\"2020-1-1\"," +
            "\"GA-ChapterIndex\":{\"i\":" + chapter + "},\"GA-LevelIndex\":{\"i\":" + (chapter * 3 - 2) + "}," +
            "\"Currency_Gold\":{\"i\":500}" + more);

        [Fact]
        public void LaunchFadesThroughTheLoadingScenesAndCountsOneLoginADay()
        {
            GameProcess game = new GameProcess();
            game.Run("wait 0.2", "tap LoadingScene", "wait 1.5", "tap LoadingScene", "wait 10");
            string[] steps = game.Output.Split("> tap LoadingScene\n");
            Assert.DoesNotContain("not found", steps[1]);
            Assert.Contains("[Log] Loading Blank Scene: release resources.\n[Ads] banner shown", steps[1]);
            Assert.Contains("[Analytics] LoginTimes_GameScene {data=1}", steps[1]);
            Assert.StartsWith("not found: LoadingScene", steps[2]);
            // A first run shows the banner again 10 s later.
            Assert.Contains("[Ads] banner shown", game.After("wait 10"));
            Assert.Equal("1", game.Pref("Init-1.0.8(0)"));

            game.Run("wait 12");
            Assert.DoesNotContain("LoginTimes_GameScene", game.Output);
            Assert.Single(Regex.Matches(game.Output, @"\[Ads\] banner shown"));
            Assert.Equal("1", game.Pref("GA-LoginTimes"));
        }

        [Fact]
        public void HomeShowsTheSaveCountsTheGoldUpAndTakesTouchOnceTheGunIsReloaded()
        {
            GameProcess game = Saved(5, ",\"Count-AttributeLevel-WeaponDamage\":{\"i\":2},\"Count-AttributeLevel-OfflineEarnings\":{\"i\":1}," +
                "\"Count-WeaponDebris-rpg\":{\"i\":40},\"Count-Weapon-awm\":{\"i\":1},\"Use-Weapon\":\"awm\"");
            game.Run("wait 0.45", "screen", "down TouchPanel", "wait 0.3", "up", "wait 1", "screen", "down TouchPanel", "wait 0.3", "up");
            string[] parts = Parts(game.Output);
            foreach (string shown in new[] { "tx_level \"Chapter 5\"", "tx_d_level \"Lv.3\"", "tx_d_price \"210\"", "tx_o_level \"Lv.2\"",
                "tx_o_price \"100\"", "sp_Sight sprite=aim_awm" })
            {
                Assert.Contains(shown, parts[1]);
            }
            // 40 rpg parts make the rpg free: no ad mark on its button.
            Assert.DoesNotContain("go_AdsImage", parts[1]);
            int counting = int.Parse(Regex.Match(parts[1], "tx_Currency \"(\\d+)\"").Groups[1].Value);
            Assert.InRange(counting, 1, 499);
            // The reload that plays on arrival holds the touch until its event.
            Assert.DoesNotContain("chapter_start", parts[1]);
            Assert.Contains("tx_Currency \"500\"", parts[2]);
            Assert.Contains("[Analytics] chapter_start {chapter=5}", parts[2]);
            Assert.Contains("[Sound] shot_awm", parts[2]);
        }

        [Fact]
        public void TouchOnThePanelSwapsHomeForTheGamePanelAndStartsTheChapter()
        {
            string[] parts = Parts(Play(new GameProcess(), "down TouchPanel", "wait 0.1", "screen", "wait 0.3", "screen"));
            Assert.Contains("[Analytics] chapter_start {chapter=1}\n[Analytics] level_start {chapter_level=1_1,count=1,map_name=Entities/Prefabs/map/map_1}", parts[0]);
            Assert.Matches("HomePanel\\(Clone\\) alpha=0\\.\\d", parts[1]);
            Assert.DoesNotContain("GamePanel", parts[1]);
            Assert.DoesNotContain("HomePanel", parts[2]);
            Assert.Contains("GamePanel(Clone) alpha=1\n      tx_level_from \"1\"\n      tx_level_to \"2\"", parts[2]);
            Assert.Contains("tx_count \"x3\"", parts[2]);
            Assert.Contains("RPGButton(Clone)", parts[2]);
        }

        [Fact]
        public void ScopeOpensAfterAFifthOfASecondEarlyReleaseCancelsAndDragsAim()
        {
            string[] parts = Parts(Play(new GameProcess(),
                "down TouchPanel", "wait 0.1", "screen", "up", "wait 0.5",
                "down TouchPanel", "wait 0.35", "screen", "drag 520 960", "drag " + Man2, "wait 1.5", "up", "wait 6",
                Shot(Man1), "screen"));
            Assert.Contains("Group_Sight alpha=0", parts[1]);
            Assert.DoesNotContain("shot_98k", parts[1]);
            Assert.Contains("Group_Sight alpha=1", parts[2]);
            // Aimed left, then centre: two different targets are down. Unturned, the second shot would miss.
            Assert.Equal(2, Regex.Matches(parts[2], @"\[Sound\] hit_").Count);
            Assert.Contains("tx_count \"x1\"", parts[3]);
        }

        [Fact]
        public void ReleaseFiresABulletSlowedByBulletTimeThenTheCameraReturnsAndTheGunReloads()
        {
            string output = Play(new GameProcess(), "down TouchPanel", "wait 0.5", "up", "wait 1", "screen", "wait 1", "screen", "wait 2", "screen",
                "down TouchPanel", "wait 0.3", "up", "wait 1", "down TouchPanel", "wait 0.5", "up", "wait 6", "key n", "wait 2", "screen");
            string[] parts = Parts(output);
            Assert.Contains("> up\n[Sound] shot_98k\n[Haptic] Heavy\n", parts[0]);
            // 30 m at 100 m/s takes 0.3 s; under bullet time (x0.2) the hit lands after more than a second.
            Assert.DoesNotContain("hit_", parts[0]);
            Assert.Contains("[Sound] hit_", parts[1]);
            // The scope stays on the hit for a while, then the camera returns.
            Assert.Contains("Group_Sight alpha=1", parts[2]);
            Assert.Contains("Group_Sight alpha=0", parts[3]);
            // The press during the chambering is ignored; the next one fires. Three targets for two bullets.
            Assert.Equal(2, Regex.Matches(output, @"\[Sound\] shot_98k").Count);
            Assert.Contains("tx_count \"150%\"", parts[4]);
        }

        [Fact]
        public void HitsLowerHpAndAKillPaysGoldAPartAndAKillForTheWeapon()
        {
            // Chapter 7 targets have 150 HP: a body shot (90) leaves one standing, a head shot (99) then kills.
            GameProcess game = Saved(7);
            string[] parts = Parts(Play(game, Shot(Man1), "screen", Shot(Head1, 2), "screen", "wait 5", "screen"));
            Assert.DoesNotContain("[Sound] hit_", parts[0]);
            Assert.Contains("tx_count \"x3\"", parts[1]);
            Assert.Contains("tx_Currency \"500\"", parts[1]);
            Assert.Contains("[Sound] hit_", parts[1]);
            Assert.Contains("PopupHeadShotPanel(Clone)", parts[2]);
            Assert.Contains("tx_count \"x2\"", parts[3]);
            Assert.Contains("tx_Currency \"505\"", parts[3]);
            Assert.Equal("505", game.Pref("Currency_Gold"));
            Assert.Equal("1", game.Pref("Count-WeaponDebris-rpg"));
            Assert.Equal("1", game.Pref("Count-UnlockCondition-BulletKill_98k"));
        }

        [Fact]
        public void PropsReactToShotsAndBlastsAndTheWalkerFollowsItsPath()
        {
            // Map 2: balloon, its crate, then the bomb man 3 holds (its blast also downs man 1 and breaks
            // the plank); map 3: the walker mid-path, then an rpg rocket at the bomb, which it sets off.
            // Waiting 11.75 s after the last map-2 shot puts the walker shot mid-way in a hit window (11.25-12.25 s).
            string[] parts = Parts(Play(new GameProcess(), SkipLevel, Shot(Balloon), Shot(Crate), Shot(Bomb1), "screen",
                Shot(Man2, 11.75), "screen", Shot(Walker), "screen", "tap btn_Self", "wait 1", Shot(Bomb2, 5), "screen"));
            Assert.Contains("[Sound] balloon", parts[0]);
            Assert.Contains("[Sound] bomb", parts[0]);
            Assert.Contains("[Sound] plank", parts[0]);
            Assert.Contains("tx_count \"x1\"", parts[1]);
            Assert.Contains("map_name=Entities/Prefabs/map/map_3", parts[2]);
            Assert.Contains("[Sound] hit_", parts[2]);
            Assert.Contains("tx_count \"x2\"", parts[3]);
            Assert.Contains("[Sound] shot_rpg", parts[3]);
            Assert.Equal(2, Regex.Matches(parts[3], @"\[Sound\] bomb").Count);
            Assert.Contains("tx_count \"x1\"", parts[4]);
        }

        [Fact]
        public void ClearedLevelCountsAccuracyThenSlidesInTheNextMap()
        {
            GameProcess game = new GameProcess();
            string output = Play(game, Shot(Man2), Shot(Man1), Shot(Man3, 4),
                Enumerable.Repeat(new[] { "wait 0.25", "screen" }, 6).SelectMany(s => s).ToArray(),
                "wait 1.25", "screen", "wait 1.5", "screen");
            string[] parts = Parts(output);
            int[] shown = Regex.Matches(output, "tx_count \"(\\d+)%\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
            Assert.InRange(shown[0], 1, 99);
            Assert.Equal(shown.OrderBy(v => v), shown);
            Assert.Equal(100, shown[^1]);
            Assert.Contains("[Analytics] level_finish {count=1,chapter_level=1_1,map_name=Entities/Prefabs/map/map_1}", output);
            Assert.Contains("PopupStarPanel(Clone)", parts[6]);
            Assert.Contains("tx_count \"x0\"", parts[6]);
            // 1.5 s after the count the next map slides in; touch comes back when it has arrived.
            Assert.Contains("tx_count \"x3\"", parts[7]);
            Assert.DoesNotContain("TouchPanel", parts[7]);
            Assert.Contains("TouchPanel(Clone)", parts[8]);
            Assert.Equal("2", game.Pref("GA-LevelIndex"));
        }

        [Fact]
        public void LastLevelClearedHandsTheChapterGoldToWinPanel()
        {
            // Two levels ended by key, then map 3 cleared: its bomb downs man 1 and the walker, then man 2.
            GameProcess game = new GameProcess();
            string[] parts = Parts(Play(game, SkipLevel, SkipLevel, Shot(Bomb2), "screen", Shot(Man3, 8), "screen"));
            Assert.Contains("tx_count \"x1\"", parts[1]);
            Assert.Contains("[Analytics] level_finish {count=3,chapter_level=1_3,map_name=Entities/Prefabs/map/map_3}", parts[1]);
            Assert.DoesNotContain("GamePanel", parts[2]);
            Assert.Contains("WinPanel(Clone) alpha=1\n      tx_chapter \"Chapter 1\"\n      tx_gold \"15\"\n      tx_bullet \"2\"", parts[2]);
            Assert.Equal("2", game.Pref("GA-ChapterIndex"));
            Assert.Equal("4", game.Pref("GA-LevelIndex"));
            Assert.Equal("1", game.Pref("Count-UnlockCondition-PassChapter_98k"));
            Assert.Equal("65", game.Pref("Currency_Gold"));
        }

        [Fact]
        public void RestartReplaysFromTheFirstMapAndHomeReturnsToTheHomeScreen()
        {
            string output = Play(Saved(4), SkipLevel, "tap btn_reset", "wait 3", "screen", "down TouchPanel", "up", "wait 1",
                "tap btn_home", "wait 2", "screen", "down TouchPanel", "wait 1", "screen");
            string[] parts = Parts(output);
            string first = Regex.Match(output, @"level_start \{chapter_level=4_1,count=10,(map_name=\S+)\}").Groups[1].Value;
            Assert.NotEmpty(first);
            Assert.Contains("[Analytics] click_restart {chapter_level=4_2,count=11,", parts[0]);
            Assert.Contains("GamePanel(Clone)", parts[1]);
            Assert.Contains("level_start {chapter_level=4_1,count=11," + first + "}", parts[1]);
            Assert.Contains("[Analytics] click_out {chapter_level=4_1,count=11,", parts[1]);
            Assert.Contains("HomePanel(Clone) alpha=1\n      tx_level \"Chapter 4\"", parts[2]);
            Assert.DoesNotContain("GamePanel", parts[2]);
            Assert.Contains("[Analytics] chapter_start {chapter=4}", parts[2]);
            Assert.Contains("GamePanel(Clone)", parts[3]);
        }

        [Fact]
        public void BonusChapterSwapsInAPigMapThatPaysBonusGoldWithoutACounter()
        {
            // Every third chapter one of its three maps (at random) is a bonus map; a centre shot
            // downs the front target of every map (and the pig behind it on bonus_4).
            GameProcess game = Saved(3);
            string[] level = { "down TouchPanel", "wait 0.5", "up", "wait 6", "screen", "key n", "wait 5" };
            string output = Play(game, level, level, level);
            string[] maps = Regex.Matches(output, @"level_start \{[^}]*map_name=Entities/Prefabs/map/(\w+)\}").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(3, maps.Length);
            string bonus = Assert.Single(maps, m => m.StartsWith("bonus_"));
            string[] parts = Parts(output);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(maps[i] != bonus, parts[i + 1].Contains("go_Count\n        tx_count \"x2\""));
            }
            Assert.Equal((500 + 10 + 16 * (bonus == "bonus_4" ? 2 : 1)).ToString(), game.Pref("Currency_Gold"));
        }

        [Fact]
        public void DebugKeysEndTheLevelFlyGoldInAndSurviveThePaintCall()
        {
            GameProcess game = new GameProcess();
            game.Run("wait 2", "key s", "wait 0.5", "key a", "wait 3", "screen", "down TouchPanel", "wait 0.5", "up", "wait 6",
                "key n", "wait 2", "screen", "wait 3", "screen");
            string[] parts = Parts(game.Output);
            Assert.Matches(@"> key s\n\[Error\] .*broken_bomb_Burst_1\.png\n\[Exception\] .*mspaint\.exe", parts[0]);
            Assert.Contains("> key a\n[Sound] gold_get", parts[0]);
            Assert.Contains("tx_Currency \"150\"", parts[1]);
            Assert.Contains("[Analytics] level_finish {count=1,chapter_level=1_1,", parts[1]);
            Assert.Contains("tx_count \"300%\"", parts[2]);
            Assert.Contains("tx_count \"x3\"", parts[3]);
            Assert.Equal("155", game.Pref("Currency_Gold"));
            Assert.Equal("2", game.Pref("GA-LevelIndex"));
        }
    
        [Fact]
        public void AHitThatDoesNotKillPausesTheWalkerOnItsPathForTwoSeconds()
        {
            // In play the walker's map comes at a random place from chapter 4 on, where hits stop
            // killing; here its map is loaded into the running game as GameScene loads one.
            InProcess.Game();
            MapController map = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/map/map_3", PoolType.Map).GetComponent<MapController>();
            map.ReadyComplete();
            UnityEngine.Transform walker = map.GetComponentInChildren<MoveController>().tran_MoveTarget;
            InProcess.Wait(0.5f);
            UnityEngine.Vector3 at = walker.position;
            InProcess.Wait(0.3f);
            Assert.NotEqual(at, walker.position);
            walker.GetComponent<CharacterController>().DoImpactForce(UnityEngine.Vector3.zero, walker.position, 1, UnlockCondition.BulletKill);
            at = walker.position;
            InProcess.Wait(1.5f);
            Assert.Equal(at, walker.position);
            InProcess.Wait(1);
            Assert.NotEqual(at, walker.position);
            map.DoDestroy(0);
        }

        [Fact]
        public void LoadingTheHeldWeaponAgainKeepsIt()
        {
            InProcess.Game();
            ShootingController shooting = GameScene.Instance.sShootingController;
            WeaponTemplate held = (WeaponTemplate)typeof(ShootingController)
                .GetField("temp_Weapon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(shooting);
            UnityEngine.GameObject weapon = shooting.LoadWeapon(WeaponTemplate.Tem(held.key));
            InProcess.Wait(0.1f);
            Assert.True(weapon != null);
        }
}
}
