/*
 * Tests PanelManager's open and close animations and two panels, LosePanel and DebugPanel, that
 * are assembled from bare UI objects. Make.Ui creates a named GameObject with a RectTransform
 * under an optional parent; the generic overload adds one component, and Make.Canvas finds the
 * main canvas by path. Each screen test opens or closes a panel, then samples its transform, its
 * CanvasGroup, the screen mask and the cut-screen group mid-animation and after the animation
 * ends. The DebugPanel test restores the saved state it changes.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Objects made in a test for what the project holds no view of.</summary>
    static class Make
    {
        public static GameObject Ui(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            // worldPositionStays is false, so the new object keeps its local layout values instead
            // of being offset to hold a world position; a null parent leaves it at the scene root.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static T Ui<T>(GameObject parent, string name) where T : Component => Ui(parent, name).AddComponent<T>();

        public static GameObject Canvas => GameObject.Find("UICanva/Canvas");
    }

    /// <summary>Screens: PanelManager's opening and closing, LosePanel and DebugPanel.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// The mask is found by name anywhere under UICanva; the tests expect it active while a
        /// panel animates and inactive once the animation ends.
        /// </summary>
        static GameObject Mask => MTUtils.FindGameObjectByNameInAllChildren(GameObject.Find("UICanva"), "ScreenMask");
        static CanvasGroup Cut => MTUtils.FindComponent<CanvasGroup>(Make.Canvas, "CutScreen");

        [Fact]
        public void EachOpenTypeAnimatesThePanelInUnderTheMask()
        {
            InProcess.Game();
            // The first declared OpenType is skipped; every other value is opened in turn and
            // closed before the next.
            foreach (PanelManager.OpenType type in Enum.GetValues<PanelManager.OpenType>().Skip(1))
            {
                int opened = 0;
                // Each panel opens over 0.5 s with a linear ease; the callback counts completions
                // so the test can check it fires exactly once.
                GamePanel p = Singleton<PanelManager>.Instance.Create<GamePanel>("UI/Prefabs/GamePanel", Make.Canvas, null, type, 0.5f, Ease.Linear, _ => opened++);
                Assert.True(Mask.activeSelf, type.ToString());
                InProcess.Wait(0.05f);
                Transform t = p.transform;
                CanvasGroup g = p.GetComponent<CanvasGroup>();
                // At 0.05 s each type must be mid-animation: the cut screen fully opaque, moving
                // panels still above or below centre, the fade between 0 and 1, the popup's scale
                // above 1. Any other type must not have finished yet.
                Assert.True(type switch
                {
                    PanelManager.OpenType.CutScreen => Cut.alpha == 1,
                    PanelManager.OpenType.MoveInForUp => t.localPosition.y > 0,
                    PanelManager.OpenType.MoveInForDown => t.localPosition.y < 0,
                    PanelManager.OpenType.FadeIn => g.alpha > 0 && g.alpha < 1,
                    PanelManager.OpenType.Popup => t.localScale.x > 1,
                    _ => opened == 0,
                }, type.ToString());
                // The new panel is placed last among its siblings, so it draws on top.
                Assert.Same(t, t.parent.GetChild(t.parent.childCount - 1));
                InProcess.Wait(1);
                Assert.Equal(1, opened);
                Assert.False(Mask.activeSelf, type.ToString());
                // Once the animation is done, every type leaves the panel centred, at unit scale
                // and opaque, with the cut screen hidden.
                Assert.Equal((Vector3.zero, Vector3.one, 1f), (t.localPosition, t.localScale, g.alpha));
                Assert.False(Cut.gameObject.activeSelf);
                Singleton<PanelManager>.Instance.ClosePanel(p);
            }
        }

        [Fact]
        public void EachCloseTypeAnimatesThePanelOutAndDestroysIt()
        {
            InProcess.Game();
            foreach (PanelManager.CloseType type in Enum.GetValues<PanelManager.CloseType>())
            {
                GamePanel p = Singleton<PanelManager>.Instance.Create<GamePanel>("UI/Prefabs/GamePanel", Make.Canvas);
                // Waits out the default opening animation so the close starts from the panel's
                // rest state.
                InProcess.Wait(0.5f);
                int closed = 0;
                Singleton<PanelManager>.Instance.ClosePanel(p, type, () => closed++, 0.4f);
                Assert.True(Mask.activeSelf, type.ToString());
                InProcess.Wait(0.1f);
                // For CloseType.None p may already be destroyed, so the transform is read only
                // while the object exists.
                Transform t = p ? p.transform : null;
                Assert.True(type switch
                {
                    PanelManager.CloseType.None => p == null,
                    PanelManager.CloseType.BlankCutScreenDestroy => Cut.alpha > 0 && Cut.alpha < 1,
                    PanelManager.CloseType.FadeOutAndDestroy => p.GetComponent<CanvasGroup>().alpha < 1,
                    PanelManager.CloseType.MoveOutToDownAndDestroy => t.localPosition.y < 0,
                    PanelManager.CloseType.MoveOutToUpAndDestroy => t.localPosition.y > 0,
                    _ => p != null,
                }, type.ToString());
                InProcess.Wait(0.5f);
                Assert.True(p == null, type.ToString());
                // None destroys the panel at once without calling the callback; every animated
                // type calls it exactly once after its 0.4 s close.
                Assert.Equal(type == PanelManager.CloseType.None ? 0 : 1, closed);
                Assert.False(Mask.activeSelf, type.ToString());
            }
        }

        [Fact]
        public void LosePanelShowsTheChapterAndForwardsRetry()
        {
            InProcess.Game();
            GameObject go = Make.Ui(Make.Canvas, "LosePanel");
            go.SetActive(false);
            LosePanel panel = go.AddComponent<LosePanel>();
            panel.tx_level = Make.Ui<Text>(go, "tx_level");
            panel.btn_again = Make.Ui<Button>(go, "btn_again");
            int again = 0;
            panel.ED_OnClickAgain = () => again++;
            // The fields are assigned while the object is inactive, so the panel's startup runs on
            // activation with them already in place.
            go.SetActive(true);
            InProcess.Wait(0.1f);

            // The level text is the @1004 template formatted with the current chapter index.
            Assert.Equal(string.Format(StringTemplate.Tem("@1004").text, GameArchives.ChapterIndex), panel.tx_level.text);
            EngineHost.Click(panel.btn_again.gameObject);
            Assert.Equal(1, again);
        }

        [Fact]
        public void DebugPanelAppliesStyleWeaponAndMapsThenLoadsTheStyleScene()
        {
            InProcess.Game();
            // Saves the scene style, the style change counter, the weapon in the 98k slot and the
            // awm count so the end of the test can restore them.
            int style = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle);
            int change = PlayerPrefsManager.GetInt("S-SceneStyleChange", 0);
            string weapon = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
            int awm = GoodsManager.GetCount(GoodsType.Weapon, "awm");
            GoodsManager.AddGoods(GoodsType.Weapon, "awm", 1);
            GameScene scene = GameScene.Instance;

            GameObject go = Make.Ui(Make.Canvas, "DebugPanel");
            go.SetActive(false);
            DebugPanel panel = go.AddComponent<DebugPanel>();
            // Each list gets a hidden template toggle named item. The clicks below expect the
            // panel to add children named by key under the list, found by paths such as maps/b_1.
            Toggle Item(string list)
            {
                Toggle item = Make.Ui<Toggle>(Make.Ui(go, list), "item");
                Make.Ui<Text>(item.gameObject, "Label");
                item.gameObject.SetActive(false);
                return item;
            }
            panel.item_Scene = Item("scenes");
            panel.item_Weapon = Item("weapons");
            panel.item_Map = Item("maps");
            panel.btn_OK = Make.Ui<Button>(go, "btn_OK");
            panel.btn_Home = Make.Ui<Button>(go, "btn_Home");
            go.SetActive(true);
            InProcess.Wait(0.1f);
            // Picks the other of styles 0 and 1: with style 0 it clicks scenes/1, with style 1 it
            // clicks scenes/0.
            int pick = 1 - style;
            foreach (string name in new[] { "scenes/" + pick, "weapons/awm", "maps/b_1", "maps/b_2", "maps/b_3" })
            {
                EngineHost.Click(go.transform.Find(name).gameObject);
            }
            EngineHost.Click(panel.btn_OK.gameObject);
            InProcess.Wait(2);

            // The chosen maps are kept in the static lis_MapTemp in click order, while the
            // reloaded scene's chapter map list must differ from them.
            Assert.Equal(new[] { "b_1", "b_2", "b_3" }, DebugPanel.lis_MapTemp.Select(m => m.key));
            Assert.Equal(pick, GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle));
            Assert.Equal("awm", GoodsManager.GetUseGoods(GoodsType.Weapon, "98k"));
            Assert.NotSame(scene, GameScene.Instance);
            // Style 1 loads a scene holding desert_1, and style 0 one holding tower_1.
            Assert.NotNull(InProcess.Find(pick == 1 ? "desert_1" : "tower_1"));
            Assert.NotEqual(new[] { "b_1", "b_2", "b_3" }, GameScene.Instance.lis_ChapterMap.Select(m => m.key));

            DebugPanel.lis_MapTemp.Clear();
            GoodsManager.UseGoods(GoodsType.Weapon, weapon);
            // Adding the difference between the saved and current counts brings the awm count back
            // to its saved value.
            GoodsManager.AddGoods(GoodsType.Weapon, "awm", awm - GoodsManager.GetCount(GoodsType.Weapon, "awm"));
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, style);
            PlayerPrefsManager.SetInt("S-SceneStyleChange", change);
        }
    }
}
