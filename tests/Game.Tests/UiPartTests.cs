/*
 * Tests reusable UI parts used inside the views: sliders, the toggle group, the page view, the
 * list scroll, the drag element, the HUD, the digit score and animation events. Parts are taken
 * from live panels, copied out of a view prefab by Part, or built from bare objects with Make.
 * Each part is then driven by setters or by simulated pointer input starting at Centre. Assertions
 * check the reported callbacks and the final positions, fill amounts and active flags after waits
 * long enough for each tween to finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>UI parts used inside the views.</summary>
    public class UiPartTests
    {
        /// <summary>A copy of the part named name from a view, under the canvas.</summary>
        static GameObject Part(string view, string name) =>
            Object.Instantiate(Resources.Load<GameObject>(view).transform.Find(name).gameObject, Make.Canvas.transform);

        /// <summary>
        /// Screen point where simulated pointer input starts; the drag tests measure only offsets
        /// from it.
        /// </summary>
        static readonly Vector2 Centre = new Vector2(540, 960);

        [Fact]
        public void SliderFillsByValueAndTweensToATarget()
        {
            InProcess.Game();
            UGUISlider s = Object.FindObjectOfType<HomePanel>().slider_map;
            s.MaxValue = 10;
            s.Value = 12;
            // Value is clamped to MaxValue, so 12 reads back as 10 with a full fill.
            Assert.Equal((10f, 1f), (s.Value, s.FillRect.fillAmount));
            s.MaxValue = 1;
            s.Value = 0.2f;
            bool done = false;
            // TweenAdd animates the fill from 0.2 to 0.6 and then calls back. At 0.6 s it is only
            // partway, between 0.35 and 0.45, and by 1.3 s it has reached 0.6.
            s.TweenAdd(0.6f, () => done = true);
            InProcess.Wait(0.6f);
            Assert.InRange(s.FillRect.fillAmount, 0.35f, 0.45f);
            InProcess.Wait(0.7f);
            Assert.True(done);
            Assert.Equal(0.6f, s.FillRect.fillAmount, 3);
        }

        [Fact]
        public void ItemSliderShowsOneSegmentPerUnitOfValue()
        {
            InProcess.Game();
            UGUIItemSlider s = Singleton<PanelManager>.Instance.Create<GamePanel>("UI/Prefabs/GamePanel", Make.Canvas).Slider_Bullet;
            InProcess.Wait(0.1f);
            s.UpdateMaxValue(4);
            s.Value = 2;
            InProcess.Wait(0.05f);
            bool[] shown() => s.transform.Cast<Transform>().Where(t => t.name == "go_Model(Clone)").Select(t => t.Find("sp_icon").gameObject.activeSelf).ToArray();
            // With a maximum of 4 and a value of 2, the first two of the four segments show their
            // icon.
            Assert.Equal(new[] { true, true, false, false }, shown());
            s.Value = 9;
            InProcess.Wait(0.05f);
            // Setting 9 is clamped to 4, which lights all four segments.
            Assert.Equal((4, 4), (s.Value, shown().Count(b => b)));
        }

        [Fact]
        public void ToggleGroupMakesItsTogglesAndReportsTheOneTurnedOn()
        {
            InProcess.Game();
            UGUIToggleGroup g = Part("UI/Prefabs/WeaponPanel", "tg_Weapon").GetComponent<UGUIToggleGroup>();
            GameObject model = g.transform.Find("go_Toggle_Weapon").gameObject;
            List<int> seen = new List<int>();
            g.ED_OnChangeToggle = seen.Add;
            // Three toggles named 0 to 2 are cloned from the model with toggle 1 on; that initial
            // choice is reported too, giving the first 1 in seen.
            g.SetToggleCount(3, 1, i => Object.Instantiate(model));
            Assert.Equal(new[] { "0", "1", "2" }, g.lis_Item.Select(t => t.name));
            EngineHost.Click(g.lis_Item[2].gameObject);
            g.ActiveToggle(0);
            // The click on item 2 and ActiveToggle(0) each report one change, and only toggle 0
            // ends up on.
            Assert.Equal(new[] { 1, 2, 0 }, seen);
            Assert.Equal(new[] { true, false, false }, g.lis_Item.Select(t => t.isOn));
        }

        [Fact]
        public void PageViewTurnsOnePageOnADragAndReportsIt()
        {
            InProcess.Game();
            ScrollRect scroll = Make.Ui<ScrollRect>(Make.Canvas, "PageView");
            // A 1000-wide viewport over 3000-wide content gives three pages at normalized
            // positions 0, 0.5 and 1.
            scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
            scroll.vertical = false;
            scroll.content = Make.Ui(scroll.gameObject, "content").GetComponent<RectTransform>();
            scroll.content.sizeDelta = new Vector2(3000, 1000);
            ToggleGroup group = Make.Ui<ToggleGroup>(scroll.gameObject, "toggles");
            for (int i = 0; i < 3; i++)
            {
                Make.Ui(scroll.content.gameObject, "page" + i);
                Make.Ui<Toggle>(group.gameObject, "t" + i).group = group;
            }
            PageView view = scroll.gameObject.AddComponent<PageView>();
            (view.scrollRect, view.itemConnect, view.toggleGroup) = (scroll, scroll.content, group);
            List<int> pages = new List<int>();
            view.OnPageChange = pages.Add;
            // Initialization runs by hand, after the scroll rect, content and toggle group have
            // been assigned.
            view.InitAwake();
            InProcess.Wait(0.5f);

            EngineHost.PointerDown(scroll.gameObject, Centre);
            // A 200-pixel leftward drag turns exactly one page: pages 0 and then 1 are reported,
            // the scroll snaps to 0.5, and the second toggle turns on.
            EngineHost.Drag(Centre - new Vector2(200, 0));
            EngineHost.PointerUp();
            InProcess.Wait(1);
            Assert.Equal(new[] { 0, 1 }, pages);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 2);
            Assert.True(group.transform.GetChild(1).GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void ListEasesToATargetAndSnapsToTheNearestItemAfterADrag()
        {
            InProcess.Game();
            ListScrollRect list = Part("UI/Prefabs/WeaponPanel", "ScrollRect_Weapon").GetComponent<ListScrollRect>();
            List<int> centred = new List<int>();
            list.ED_CenterItem = (m, d) => centred.Add(d);
            list.ListViewTranCount(3, (m, d) => Make.Ui(null, "item" + d).transform, 0);
            // Target -2 eases the content to x -1200 and centres item 2, so item stops are 600
            // apart.
            list.SetTargetPos(-2);
            InProcess.Wait(1);
            Assert.Equal(-1200f, list.content.anchoredPosition.x, 1);

            EngineHost.PointerDown(list.gameObject, Centre);
            // Dragging 700 right from -1200 leaves the content near -500, which is nearer the -600
            // stop than 0, so it snaps to item 1.
            EngineHost.Drag(Centre + new Vector2(700, 0));
            EngineHost.PointerUp();
            InProcess.Wait(1);
            Assert.Equal(-600f, list.content.anchoredPosition.x, 1);
            Assert.Equal(new[] { 2, 1 }, centred);
        }

        [Fact]
        public void DragMovesTheElementAndRaisesItsEvents()
        {
            InProcess.Game();
            GameObject go = Make.Ui(Make.Canvas, "Drag");
            UGUIDrag drag = go.AddComponent<UGUIDrag>();
            List<string> seen = new List<string>();
            drag.Event_PointerDown = (r, p) => seen.Add("down");
            drag.Event_BeginDraging = (r, p) => seen.Add("begin");
            drag.Event_Draging = (r, p) => seen.Add("drag");
            drag.Event_DragEnd = (r, p) => seen.Add("end");
            drag.Event_Click = r => seen.Add("click");
            InProcess.Wait(0.1f);

            EngineHost.PointerDown(go, Centre);
            EngineHost.Drag(Centre + new Vector2(100, 50));
            EngineHost.PointerUp();
            Assert.Equal(new[] { "down", "begin", "drag", "end" }, seen);
            // The element moves only once the drag threshold is passed, so it ends short of the
            // full (100, 50) offset by the threshold along that direction. With a threshold of 10
            // on a length of about 111.8, it covers about 0.91 of the way.
            Assert.InRange(Vector2.Distance(new Vector2(100, 50) * (1 - Threshold / new Vector2(100, 50).magnitude), go.GetComponent<RectTransform>().anchoredPosition), 0, 0.01f);
            seen.Clear();
            EngineHost.Click(go);
            // A click without movement raises down, end and click, but no begin or drag events.
            Assert.Equal(new[] { "down", "end", "click" }, seen);
        }

        /// <summary>
        /// Read from the current EventSystem so the expected offset matches the configured
        /// threshold.
        /// </summary>
        static float Threshold => UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold;

        [Fact]
        public void HudFollowsItsTargetOnScreenAndHidesWithIt()
        {
            InProcess.Game();
            Transform target = new GameObject("target").transform;
            target.position = new Vector3(1, 2, 30);
            HPHUD hud = Singleton<PanelManager>.Instance.Create<HPHUD>("UI/Prefabs/HPHUD", GameObject.Find("UICanva/HUDCanvas"), p => p.Tager = target);
            RectTransform canvas = Make.Canvas.GetComponent<RectTransform>();
            InProcess.Wait(1);
            Vector3 v = Camera.main.WorldToViewportPoint(target.position);
            Vector2 at = hud.GetComponent<RectTransform>().anchoredPosition;
            // After a second the HUD's anchored position equals the target's viewport point scaled
            // by the canvas size, within half a unit.
            Assert.InRange(Vector2.Distance(Vector2.Scale(v, canvas.sizeDelta), at), 0, 0.5f);
            target.gameObject.SetActive(false);
            InProcess.Wait(0.1f);
            // Deactivating the target hides every child of the HUD within 0.1 s, and reactivating
            // it shows them again.
            Assert.All(hud.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
            target.gameObject.SetActive(true);
            InProcess.Wait(0.1f);
            Assert.All(hud.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        }

        [Fact]
        public void ScoreShowsEachDigitAsASprite()
        {
            InProcess.Game();
            ScoreUI score = MTUtils.InstantiateDump("UI/Prefab/TipsPanelGoal", Make.Canvas).GetComponentInChildren<ScoreUI>();
            InProcess.Wait(0.1f);
            // 305 fills the first three digit images with num_3, num_0 and num_5; of the six digit
            // slots, only those three stay active.
            score.SetNum(305);
            Image[] digits = score.GetComponentsInChildren<Image>(true);
            Assert.Equal(new[] { "num_3", "num_0", "num_5" }, digits.Take(3).Select(i => i.sprite.name));
            Assert.Equal(new[] { true, true, true, false, false, false }, digits.Select(i => i.transform.parent.gameObject.activeSelf));
        }

        [Fact]
        public void AnimationEventsCallBackByKeyAndLeaveTheClipAsItWas()
        {
            InProcess.Game();
            GameObject go = MTUtils.InstantiateDump("UI/Prefabs/PopupAccuracyPanel", Make.Canvas);
            UGUIAnimationEvent e = go.GetComponent<UGUIAnimationEvent>();
            AnimationClip clip = go.GetComponent<Animator>().runtimeAnimatorController.animationClips[0];
            List<string> seen = new List<string>();
            // AddAnimatorEvent returns the time at which it placed the event, 0.5 for half.
            Assert.Equal(0.5f, e.AddAnimatorEvent("t_out", "half", () => seen.Add("half"), 0.5f));
            e.AddAnimatorEvent("t_out", "early", () => seen.Add("early"), 0.1f, UGUIAnimationEvent.TimeAdd.Fixation);
            e.AddAnimatorEvent("t_out", "gone", () => seen.Add("gone"), 0.2f, UGUIAnimationEvent.TimeAdd.Fixation);
            e.RemoveAnimatorEvent("t_out", "gone");
            // DoCallBackEvents runs the listed keys at once and ignores the unknown none. That
            // gives half and early before playback; playback then adds early at 0.1 and half at
            // 0.5, while the removed gone never fires.
            e.DoCallBackEvents("half;none;early");
            go.GetComponent<Animator>().Play("t_out");
            InProcess.Wait(0.2f);
            Assert.Equal(new[] { "half", "early", "early" }, seen);
            InProcess.Wait(0.4f);
            Assert.Equal(new[] { "half", "early", "early", "half" }, seen);
            // The animation ends by destroying the object, and the clip holds a single event
            // afterwards, so the added events do not stay on the shared clip.
            Assert.True(go == null);
            Assert.Single(clip.events);
        }
    }
}
