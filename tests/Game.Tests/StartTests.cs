/*
 * Runs the game through GameProcess with a two-second wait and a screen dump. It checks that the
 * first start shows the home panel, touch panel and HUD, and that it saves the first-run grants:
 * 50 gold, one 98k with skin 98k_0 in use, and chapter and level 1.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheStyleSceneWithFirstRunGrantsSaved()
        {
            GameProcess game = new GameProcess();
            game.Run("wait 2", "screen");
            string screen = game.After("screen");
            Assert.Contains("HomePanel(Clone)", screen);
            Assert.Contains("tx_level \"Chapter 1\"", screen);
            Assert.Contains("TouchPanel(Clone)", screen);
            Assert.Contains("HPHUD(Clone)", screen);
            Assert.Contains("tx_Currency \"50\"", screen);
            Assert.Equal("50", game.Pref("Currency_Gold"));
            Assert.Equal("1", game.Pref("Count-Weapon-98k"));
            Assert.Equal("98k", game.Pref("Use-Weapon"));
            Assert.Equal("1", game.Pref("Count-WeaponSkin-98k_0"));
            Assert.Equal("98k_0", game.Pref("Use-WeaponSkin"));
            Assert.Equal("1", game.Pref("GA-ChapterIndex"));
            Assert.Equal("1", game.Pref("GA-LevelIndex"));
        }
    }
}
