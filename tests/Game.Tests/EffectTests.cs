/*
 * Attaches effect components to objects made in a running game, then advances time with
 * InProcess.Wait or EngineHost.Step and reads the results: combined meshes, line points, ripple
 * texture, UV scrolling, safe-area offsets, star animator values, idle animation starts, shake
 * offsets and forwarded collision callbacks. Printed captures what the game writes to the console
 * so logs can be checked, for example for an "[Exception]" line or the drag logging. The last test
 * calls AreaCalculator directly, with no game running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Effects started by Unity callbacks.</summary>
    public class EffectTests
    {
        /// <summary>What the game prints while act runs.</summary>
        internal static string Printed(Action act)
        {
            // Console.Out is restored in finally, so an exception inside act cannot leave later
            // output going into this writer.
            TextWriter old = Console.Out;
            StringWriter o = new StringWriter();
            Console.SetOut(o);
            try { act(); }
            finally { Console.SetOut(old); }
            return o.ToString();
        }

        [Fact]
        public void CombineMeshesHidesThePartsAndKeepsTheirMaterials()
        {
            InProcess.Game();
            GameObject root = new GameObject("combined");
            // The root stays inactive while its parts are added. Unity then delays the
            // CombineMeshes callbacks until SetActive(true), when both children already exist.
            root.SetActive(false);
            root.AddComponent<MeshFilter>();
            root.AddComponent<MeshRenderer>();
            // Slot 0 is the root renderer's own default material. The expected material list is
            // the root's, followed by each part's in child order.
            Material[] mats = { root.GetComponent<MeshRenderer>().sharedMaterial, Resources.Load<Material>("a"), Resources.Load<Material>("b") };
            // i runs from 1 to 2, giving part1 with material a and part2 with material b.
            for (int i = 1; i < 3; i++)
            {
                GameObject part = new GameObject("part" + i);
                part.transform.SetParent(root.transform);
                part.AddComponent<MeshFilter>().sharedMesh = new Mesh();
                part.AddComponent<MeshRenderer>().sharedMaterial = mats[i];
            }
            root.AddComponent<CombineMeshes>();
            root.SetActive(true);
            InProcess.Wait(0.05f);
            Assert.True(root.activeSelf);
            // The parts are hidden while the root stays active and its filter holds a mesh.
            Assert.All(root.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
            Assert.NotNull(root.GetComponent<MeshFilter>().mesh);
            Assert.Equal(mats, root.GetComponent<MeshRenderer>().sharedMaterials);
        }

        [Fact]
        public void LineSpreadsItsPointsAndScrollsTheWave()
        {
            InProcess.Game();
            LineRenderer line = new GameObject("line").AddComponent<LineRenderer>();
            line.gameObject.AddComponent<ShowLineEffect>();
            InProcess.Wait(0.02f);
            float[] Ys() => Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).y).ToArray();
            // The first ten points are spread evenly along x from 0 to 1 in steps of 1/9.
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i / 9f), Enumerable.Range(0, 10).Select(i => line.GetPosition(i).x));
            float[] before = Ys();
            // Frames are stepped one at a time, at most 20, until any y value changes. This makes
            // the next assert compare exactly one scroll step.
            for (int i = 0; i < 20 && Ys().SequenceEqual(before); i++) EngineHost.Step(Program.Frame);
            // The wave has moved by one point: the new first nine y values equal the old last
            // nine.
            Assert.Equal(before.Skip(1), Ys().Take(9));
        }

        [Fact]
        public void RippleDrawsIntoItsTextureOnEachKey()
        {
            InProcess.Game();
            RawImage image = Make.Ui<RawImage>(Make.Canvas, "ripple");
            image.rectTransform.sizeDelta = new Vector2(400, 200);
            image.gameObject.AddComponent<ShowRippleEffect>();
            // Keys q, w, e and a are pressed with a short wait after each. The log must show no
            // exception.
            string log = Printed(() =>
            {
                InProcess.Wait(0.05f);
                foreach (string key in new[] { "q", "w", "e", "a" })
                {
                    EngineHost.PressKey(key);
                    InProcess.Wait(0.05f);
                }
            });
            // The texture is sized to the 400 by 200 rect.
            Assert.Equal((400, 200), (image.texture.width, image.texture.height));
            Assert.DoesNotContain("[Exception]", log);
        }

        [Fact]
        public void RawImageScrollsItsUvAndTilesByWidth()
        {
            InProcess.Game();
            RawImage image = Make.Ui<RawImage>(Make.Canvas, "moving");
            image.rectTransform.sizeDelta = new Vector2(800, 100);
            // After one second with HorizontalSpeed 2, the expected UV offsets are about -5 on x
            // and -2 on y, with one-decimal precision. The width of 80 is the 800-wide rect
            // divided by 10, and the height stays 1.
            image.gameObject.AddComponent<RawImageMove>().HorizontalSpeed = 2;
            InProcess.Wait(1);
            Assert.Equal(-5f, image.uvRect.x, 1);
            Assert.Equal(-2f, image.uvRect.y, 1);
            Assert.Equal((80f, 1f), (image.uvRect.width, image.uvRect.height));
        }

        [Fact]
        public void SafeAreaLeavesAScreenWithoutInsetsAlone()
        {
            InProcess.Game();
            RectTransform rect = Make.Ui(Make.Canvas, "safe").GetComponent<RectTransform>();
            // The offset is set before SafeArea is added. With no screen insets it is left at -10,
            // -20.
            rect.offsetMax = new Vector2(-10, -20);
            rect.gameObject.AddComponent<SafeArea>();
            InProcess.Wait(0.05f);
            Assert.Equal(new Vector2(-10, -20), rect.offsetMax);
        }

        [Fact]
        public void StarsRiseOnlyUpResetAndCountTheKeyU()
        {
            InProcess.Game();
            Image img = Make.Ui<Image>(Make.Canvas, "stars");
            Animator an = img.gameObject.AddComponent<Animator>();
            StarControl stars = img.gameObject.AddComponent<StarControl>();
            // A call with a lower count does not lower the value: 2 then 1 leaves "starcount" at
            // 2.
            stars.PopupStarCount(2);
            stars.PopupStarCount(1);
            Assert.Equal(2, an.GetInteger("starcount"));
            stars.ResetStar();
            Assert.Equal(0, an.GetInteger("starcount"));
            // Each u press adds one star and p adds none, so u, p, u moves the reset count from 0
            // to 2.
            foreach (string key in new[] { "u", "p", "u" })
            {
                EngineHost.PressKey(key);
                InProcess.Wait(0.05f);
            }
            Assert.Equal(2, an.GetInteger("starcount"));
            // The alpha is checked in a window and not at an exact value, because frame steps do
            // not land exactly at 0.5 seconds.
            stars.FadeIn(img, 0, 1);
            InProcess.Wait(0.5f);
            Assert.InRange(img.canvasRenderer.GetAlpha(), 0.4f, 0.6f);
        }

        [Fact]
        public void StarSliderPlacesItsStarsAndCountsWithinThem()
        {
            InProcess.Game();
            StarSliderControl slider = Make.Ui<StarSliderControl>(Make.Canvas, "slider");
            slider.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
            for (int i = 0; i < 3; i++) slider.mLis_An_Star.Add(Make.Ui<Animator>(slider.gameObject, "star" + i));
            slider.InitStarPos(0.2f, 0.5f, 0.9f);
            // Each fraction is multiplied by the slider's 400 width: 0.2, 0.5 and 0.9 give x 80,
            // 200 and 360.
            Assert.Equal(new[] { 80f, 200f, 360f }, slider.mLis_An_Star.Select(a => a.GetComponent<RectTransform>().anchoredPosition.x));
            // After InitStarPos the count reads 3 even after one more star is added. Four losses
            // take it to 0 and no lower.
            slider.GetOneStar();
            Assert.Equal(3, slider.i_StartStarCount);
            for (int i = 0; i < 4; i++) slider.LoseOneStar();
            Assert.Equal(0, slider.i_StartStarCount);
        }

        [Fact]
        public void IdleCharactersRetriggerTheirRandomIdle()
        {
            InProcess.Game();
            // The current chapter is saved. Chapter 1 is stored, and the game is started again so
            // that chapter's scene loads.
            int chapter = GameArchives.ChapterIndex;
            PlayerPrefsManager.SetInt("GA-ChapterIndex", 1);
            InProcess.Game();
            InProcess.Wait(8);
            // Only characters whose animator has a t_IdleRandom clip are watched.
            CharacterMatchman[] men = UnityEngine.Object.FindObjectsOfType<CharacterMatchman>()
                .Where(m => m.GetComponent<Animator>().runtimeAnimatorController.animationClips.Any(c => c.name == "t_IdleRandom")).ToArray();
            int starts = 0;
            foreach (CharacterMatchman man in men)
            {
                // An event at time 0 of the clip fires each time the clip starts, and counts that
                // start.
                man.gameObject.AddComponent<UGUIAnimationEvent>().AddAnimatorEvent("t_IdleRandom", "idle", () => starts++, 0, UGUIAnimationEvent.TimeAdd.Fixation);
            }
            InProcess.Wait(9.5f);
            // Over 9.5 seconds there must be at least three starts across all characters, and no
            // more than two per character.
            Assert.InRange(starts, 3, 2 * men.Length);
            // The hooks are removed and the saved chapter is written back, so later tests start
            // from the same save.
            foreach (CharacterMatchman man in men) UnityEngine.Object.Destroy(man.GetComponent<UGUIAnimationEvent>());
            PlayerPrefsManager.SetInt("GA-ChapterIndex", chapter);
        }

        [Fact]
        public void ShakeJittersAroundTheStartThenReturns()
        {
            InProcess.Game();
            ShakeObj shake = new GameObject("shake").AddComponent<ShakeObj>();
            Vector3 start = new Vector3(1, 2, 3);
            shake.transform.position = start;
            InProcess.Wait(0.05f);
            // Right after the call, the object sits off its start by at most 0.5 on x and y, with
            // z unchanged. A little later it is back at exactly the start position.
            shake.ShakeCamera(0.3f, 0.5f, 0.5f, 0);
            InProcess.Wait(0.1f);
            Vector3 d = shake.transform.position - start;
            Assert.True(d != Vector3.zero && Mathf.Abs(d.x) <= 0.5f && Mathf.Abs(d.y) <= 0.5f && d.z == 0);
            InProcess.Wait(0.3f);
            Assert.Equal(start, shake.transform.position);
        }

        [Fact]
        public void ColliderMessagesForwardCollisionsAndTriggers()
        {
            InProcess.Game();
            ColliderMessage a = new GameObject("a").AddComponent<ColliderMessage>();
            BoxCollider plain = new GameObject("plain").AddComponent<BoxCollider>();
            BoxCollider other = new GameObject("other").AddComponent<BoxCollider>();
            other.gameObject.AddComponent<ColliderMessage>();
            string seen = "";
            a.ED_CollisionEnter = (c, m) => seen += "enter:" + c.gameObject.name + " ";
            a.ED_CollisionTag = (c, m) => seen += "tag:" + c.gameObject.name + " ";
            a.ED_TriggerEnter = (c, m) => seen += "trigger:" + c.name + " ";
            // SendMessage calls the handlers directly, with no physics step. A collision with
            // plain, which has no ColliderMessage, fires only the tag callback. A collision with
            // other, which has one, fires enter and then tag. A trigger fires the trigger
            // callback.
            a.gameObject.SendMessage("OnCollisionEnter", new Collision(plain));
            a.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
            a.gameObject.SendMessage("OnTriggerEnter", plain);
            Assert.Equal("tag:plain enter:other tag:other trigger:plain ", seen);
        }

        [Fact]
        public void EasyTouchLogsEachDragEvent()
        {
            InProcess.Game();
            GameObject go = Make.Ui(Make.Canvas, "touch");
            go.AddComponent<EasyTouch>();
            InProcess.Wait(0.05f);
            string log = Printed(() =>
            {
                // A press, a 200-pixel drag upward and a release. Each of these three events
                // writes one error-level line that starts with the x value 540.
                EngineHost.PointerDown(go, new Vector2(540, 960));
                EngineHost.Drag(new Vector2(540, 1160));
                EngineHost.PointerUp();
            });
            Assert.Equal(3, log.Split('\n').Count(l => l.StartsWith("[Error] (540")));
        }

        [Fact]
        public void AreaIsTheCircleOfTheDividedOrReducedProduct()
        {
            AreaCalculator calc = new AreaCalculator();
            // 10·20 = 200, and π·200² ≈ 125663.7 is expected as 125663. With divisor 7, 200/7 is
            // taken as 28, and π·28² ≈ 2463.0.
            Assert.Equal(125663, calc.Calculate(10, 20));
            Assert.Equal(2463, calc.Calculate(10, 20, 7));
            Assert.Equal(50, calc.Calculate(2, 3, 10));
            // 300·300 = 90000, and π·90000² ≈ 25446900494 is larger than an int can hold.
            Assert.Equal(25446900494, calc.Calculate(300, 300));
        }
    }
}
