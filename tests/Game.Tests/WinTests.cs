/*
 * These tests drive GameProcess with scripted command lists and check the screen dumps it prints
 * and the preferences it saves. Play builds each script: it waits, wins one or more chapters in a
 * row, then appends the test's own commands. Each test starts a fresh GameProcess, and one starts
 * from a supplied save through WithSave.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>WinPanel, the chapter's reward screen, and the progress it hands on.</summary>
    public class WinTests
    {
        /// <summary>
        /// Each chapter after the first is reached by tapping btn_next and waiting 3 before its win
        /// script; Play(3, "x") gives "wait 2", WinChapter, next, wait, WinChapter, next, wait,
        /// WinChapter, "x", and Play(0) gives only "wait 2" plus the tail.
        /// </summary>
        static string[] Play(int chapters, params string[] end) =>
            new[] { "wait 2" }.Concat(Enumerable.Range(0, chapters).SelectMany(i =>
                i == 0 ? GameProcess.WinChapter : new[] { "tap btn_next", "wait 3" }.Concat(GameProcess.WinChapter))).Concat(end).ToArray();

        [Fact]
        public void ChapterWonOpensWinPanelAndNextStartsTheNextChapterAtHome()
        {
            GameProcess game = new GameProcess();
            game.Run(Play(1, "screen", "tap btn_next", "wait 3", "screen"));
            // Text before the first screen command lands at index 0, so index 1 is the dump after
            // the first "screen" (the win panel) and index 2 is the dump after the second (home).
            string[] screens = game.Output.Split("> screen\n");
            string win = screens[1], home = screens[2];
            Assert.Contains("WinPanel(Clone)", win);
            Assert.Contains("tx_chapter \"Chapter 1\"", win);
            Assert.Contains("tx_gold \"", win);
            Assert.DoesNotContain("WinPanel", home);
            Assert.Contains("tx_level \"Chapter 2\"", home);
            // One win moves the chapter index to 2 and raises the count of wins since the last
            // style change from 0 to 1.
            Assert.Equal("2", game.Pref("GA-ChapterIndex"));
            Assert.Equal("1", game.Pref("S-SceneStyleChange"));
        }

        [Fact]
        public void FullPartsOfferTheWaitingWeaponAndTheAdGrantsIt()
        {
            GameProcess game = new GameProcess();
            // Three wins are expected to fill the awm parts to 3/3, which triggers the offer.
            game.Run(Play(3, "screen", "tap btn_GetWeapon", "wait 1", "screen"));
            string offered = game.After("wait 3\n> screen");
            Assert.Contains("tx_progress \"3/3\"", offered);
            Assert.Contains("NewWeaponPanel(Clone)", offered);
            Assert.DoesNotContain("NewWeaponPanel", game.After("screen"));
            Assert.Equal("1", game.Pref("Count-Weapon-awm"));
            Assert.Equal("awm", game.Pref("Use-Weapon"));
            Assert.Equal("awm_0", game.Pref("Use-WeaponSkin"));
            Assert.Equal("0", game.Pref("Count-WeaponDebris-awm"));
            // No other weapon is left to wait for: rpg is hidden.
            Assert.Equal("", game.Pref("Sign-Weapon-WaitLevelUp"));
        }

        [Fact]
        public void NoClosesTheOfferAndKeepsTheParts()
        {
            GameProcess game = new GameProcess();
            game.Run(Play(3, "tap btn_No", "wait 1", "screen"));
            Assert.DoesNotContain("NewWeaponPanel", game.After("screen"));
            // Declining leaves the weapon count unset, while all three collected parts stay
            // stored.
            Assert.Null(game.Pref("Count-Weapon-awm"));
            Assert.Equal("3", game.Pref("Count-WeaponDebris-awm"));
        }

        [Fact]
        public void TheStyleSwitchesAtTheIntervalAndNextLoadsItsScene()
        {
            // A player who has won nine chapters since the last style change.
            GameProcess game = GameProcess.WithSave("\"Init-1.0.8(0)\":{\"i\":1},\"Sign-SceneStyle-NowSceneStyle\":{\"i\":0}," +
                "\"Sign-SceneStyle-LastSceneStyle\":{\"i\":1},\"S-SceneStyleChange\":{\"i\":9}");
            // The tenth win since the last change is expected to reset the counter from 9 to 0,
            // move the current style from 0 to 1 and the last-style marker from 1 to 2.
            game.Run(Play(1, "tap btn_next", "wait 3", "screen"));
            Assert.Equal("1", game.Pref("Sign-SceneStyle-NowSceneStyle"));
            Assert.Equal("2", game.Pref("Sign-SceneStyle-LastSceneStyle"));
            Assert.Equal("0", game.Pref("S-SceneStyleChange"));
            string home = game.After("screen");
            Assert.Contains("tx_level \"Chapter 2\"", home);
            // No style is left to preview after the last one.
            Assert.DoesNotContain("go_NewMapSlide", home);
        }
    }
}
