/*
 * Tests the game's short-lived popups: score tips, queued icon tips, the combo panel, scattered
 * gold coins, sliding goal notices, the waiting dialog and the gold-fly effect. Each test starts
 * the game in-process and triggers a popup through its static entry point or the panel manager. It
 * then advances time with InProcess.Wait and checks sprites, active flags, positions or
 * destruction at set points in the animation. The waits are tied to each popup's durations, so
 * changing a duration shifts which assertion sees which state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Popups and notices.</summary>
    public class PopupTests
    {
        /// <summary>
        /// Reads the sprite of the named Image under go; tests compare sprite names to tell which
        /// digit or icon is shown.
        /// </summary>
        static Sprite SpriteOf(GameObject go, string name) => MTUtils.FindComponent<Image>(go, name).sprite;

        [Fact]
        public void ScoreTipShowsTheLastDigitAndFadesOut()
        {
            InProcess.Game();
            PopupTipsPanel.PopupTips(27);
            PopupTipsPanel.PopupTips(43);
            GameObject tip = GameObject.Find("UICanva/Canvas_Top/TipsParent/PopupScorePanel(Clone)");
            // After two calls only one tip remains under the parent, so a new score tip replaces
            // the previous one rather than stacking.
            Assert.Single(tip.transform.parent.Cast<Transform>());
            // For 43 the first digit slot shows sprite 3, the last digit of the newest score.
            Assert.Equal("3", SpriteOf(tip, "Num_0").name);
            InProcess.Wait(0.8f);
            Assert.NotNull(tip);
            // The tip is still alive at 0.8 s but gone by 1.3 s, so its fade-out and destruction
            // end between those times.
            InProcess.Wait(0.5f);
            Assert.True(tip == null);
        }

        [Fact]
        public void IconTipsAreShownOneAfterAnother()
        {
            InProcess.Game();
            PopupTipsPanel.PopupTips("gift_gold", "A");
            PopupTipsPanel.PopupTips("gift_lock", "B");
            // Both calls share one PopupTopPanel; the second icon and text replace the first about
            // 1.5 s later, and the panel is destroyed once both have been shown.
            GameObject tip = GameObject.Find("UICanva/Canvas_Top/TopParent/PopupTopPanel(Clone)");
            InProcess.Wait(0.1f);
            Assert.Equal(("gift_gold", "A"), (SpriteOf(tip, "Icon").name, MTUtils.FindComponent<Text>(tip, "Text").text));
            InProcess.Wait(1.5f);
            Assert.Equal(("gift_lock", "B"), (SpriteOf(tip, "Icon").name, MTUtils.FindComponent<Text>(tip, "Text").text));
            InProcess.Wait(1.5f);
            Assert.True(tip == null);
        }

        [Fact]
        public void ComboPopupShowsDigitsTierAndCoins()
        {
            InProcess.Game();
            PopupScorePanel panel = Singleton<PanelManager>.Instance.Create<PopupScorePanel>("UI/Prefabs/PopupScorePanel",
                GameObject.Find("UICanva/Canvas_Top/TipsParent"));
            panel.SetScore(12);
            GameObject go = panel.gameObject;
            // For a score of 12 only the middle effect tier is active, the two digits use the
            // combo_1 and combo_2 sprites, and the third digit slot stays hidden.
            Assert.Equal(new[] { false, true, false }, new[] { "Effect_0", "Effect_1", "Effect_2" }.Select(n => go.transform.Find(n).gameObject.activeSelf));
            Assert.Equal(new[] { "combo_1", "combo_2" }, new[] { "Num_0", "Num_1" }.Select(n => SpriteOf(go, n).name));
            Assert.False(go.transform.Find("Num2").gameObject.activeSelf);
            Assert.True(go.transform.Find("Effect_Pupou").GetComponent<ParticleSystem>().particleCount > 0);
            // The combo also spawns a gold object, which must be gone within 2.2 s.
            Assert.NotNull(InProcess.Find("gold"));
            InProcess.Wait(2.2f);
            Assert.Null(InProcess.Find("gold"));
        }

        [Fact]
        public void GoldPopupScattersUpToTwentyCoins()
        {
            InProcess.Game();
            PopupGoldPanel.PopupGold(30);
            PopupGoldPanel.PopupGold(3);
            Transform panel = GameObject.Find("UICanva/Canvas_Top/PopupGoldPanel(Clone)").transform;
            Transform[] coins = panel.Cast<Transform>().Where(t => t.name == "gold(Clone)").ToArray();
            // The calls for 30 and 3 give 23 coins, not 33: each call is capped at twenty, and
            // both add their clones to the same panel.
            Assert.Equal(23, coins.Length);
            // The original gold child stays hidden as the template; only its clones show, each
            // within 110 units of the centre horizontally.
            Assert.False(panel.Find("gold").gameObject.activeSelf);
            Assert.All(coins, c => Assert.True(c.gameObject.activeSelf && Mathf.Abs(c.GetComponent<RectTransform>().anchoredPosition.x) <= 110));
            InProcess.Wait(2.1f);
            // After the scatter animation every coin settles at half scale.
            Assert.All(coins, c => Assert.Equal(0.5f, c.localScale.x, 3));
        }

        [Fact]
        public void GoalNoticesSlideInAndOutInTurn()
        {
            InProcess.Game();
            GameObject go = TipsPanelGoal.Create().gameObject;
            // The third AddText argument decides the badge: 1 shows neither badge, 2 shows
            // SpTipsType01, and 15 shows SpTipsType02 with score digits 1 and 5.
            TipsPanelGoal.sTipsPanelGoal.AddText("icon_a", "t", 1);
            TipsPanelGoal.sTipsPanelGoal.AddText("icon_b", "t", 2);
            TipsPanelGoal.sTipsPanelGoal.AddText("icon_c", "t", 15);
            Transform move = go.transform.Find("MoveTips");
            bool Badge(string n) => MTUtils.FindGameObjectByName(go, n).activeSelf;
            InProcess.Wait(0.5f);
            // Half a second in, the MoveTips strip has slid to x 0; each notice then holds for
            // about a second before the next replaces it.
            Assert.Equal(0f, move.localPosition.x, 1);
            Assert.Equal(("icon_a", false, false), (SpriteOf(go, "SpTipsName").name, Badge("SpTipsType01"), Badge("SpTipsType02")));
            InProcess.Wait(1);
            Assert.Equal(("icon_b", true, false), (SpriteOf(go, "SpTipsName").name, Badge("SpTipsType01"), Badge("SpTipsType02")));
            InProcess.Wait(1.3f);
            Assert.Equal(("icon_c", false, true), (SpriteOf(go, "SpTipsName").name, Badge("SpTipsType01"), Badge("SpTipsType02")));
            Assert.Equal(new[] { "num_1", "num_5" }, MTUtils.FindGameObjectByName(go, "TipsScore02").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
            InProcess.Wait(1.5f);
            // After the last notice the strip is deactivated rather than destroyed.
            Assert.False(move.gameObject.activeSelf);
        }

        [Fact]
        public void WaitingDialogFadesInOnceAndOutOnHideEvenWhilePaused()
        {
            InProcess.Game();
            // With timeScale at 0 the dialog's fades must still run, so they cannot depend on
            // scaled time; the finally restores the scale so later tests are not frozen.
            Time.timeScale = 0;
            try
            {
                WaittingDialog.Show();
                InProcess.Wait(0.1f);
                // A second Show while the dialog is up must not create a second dialog or restart
                // its fade.
                WaittingDialog.Show();
                InProcess.Wait(0.3f);
                CanvasGroup[] dialogs = Object.FindObjectsOfType<CanvasGroup>().Where(g => g.name == "WaittingDialog(Clone)").ToArray();
                Assert.Single(dialogs);
                Assert.Equal(1f, dialogs[0].alpha);
                WaittingDialog.Hide();
                InProcess.Wait(0.4f);
                Assert.True(dialogs[0] == null);
            }
            finally
            {
                Time.timeScale = 1;
            }
        }

        [Fact]
        public void GoldFliesToTheCounterThenThePanelGoes()
        {
            InProcess.Game();
            CurrencyManager.CurrencyData gold = Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold);
            int before = gold.i_Count;
            // Pressing a grants 100 gold with a fly effect aimed at the gold counter icon. The
            // count stays unchanged until the particles arrive, somewhere between 1.6 s and 2.8 s
            // after the press.
            EngineHost.PressKey("a");
            InProcess.Wait(0.1f);
            GoldFlyPanel panel = Object.FindObjectOfType<GoldFlyPanel>();
            ParticleSystemTarget fly = panel.GetComponentInChildren<ParticleSystemTarget>();
            Assert.Same(CurrencyGold.Instance.sp_Icon.transform, fly.Target);
            Assert.True(fly.GetComponent<ParticleSystem>().IsAlive());
            InProcess.Wait(1.5f);
            Assert.Equal(before, gold.i_Count);
            InProcess.Wait(1.2f);
            Assert.Equal(before + 100, gold.i_Count);
            InProcess.Wait(2.5f);
            Assert.True(panel == null);
            // Spends the granted 100 gold so the saved balance ends where it started.
            Singleton<CurrencyManager>.Instance.Use(CurrencyType.Gold, 100, "test");
        }
    }
}
