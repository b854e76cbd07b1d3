/*
 * Tests the promoted-games card. With no channel set, a fetch logs no error, the card cannot be
 * shown, and Hide destroys the live view and clears the static LastMoreGameView. A view filled by
 * SetInformation shows its three texts and plays the given GIF file. Each click, whether on the
 * Play button or on the card itself, logs one click analytics line and one OpenURL line. NewView
 * builds each card from the template prefab under the main canvas.
 */
using System.IO;
using OldMoatGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The promoted-games card.</summary>
    public class MoreGameTests
    {
        static MTMoreGameView NewView() => MTUtils.Instantiate("Prefabs/MoreGameTemplate", Make.Canvas.transform).AddComponent<MTMoreGameView>();

        [Fact]
        public void WithoutAChannelNothingIsFetchedOrShownAndHideRemovesALiveView()
        {
            InProcess.Game();
            // The first test depends on no channel being set; under the unknown channel, the fetch
            // must finish within the one-second wait without printing an error line.
            Assert.Equal(MTApplication.Channel.unknown, GameApplication.Instance.channel);
            string log = EffectTests.Printed(() =>
            {
                MTMoreGame.Instance.Fetch();
                InProcess.Wait(1);
            });
            Assert.DoesNotContain("[Error]", log);
            Assert.False(MTMoreGame.Instance.CanShow());
            Assert.Null(MTMoreGame.Instance.Show(Make.Canvas.transform));

            MTMoreGameView view = NewView();
            Assert.Same(view, MTMoreGameView.LastMoreGameView);
            MTMoreGame.Instance.Hide();
            InProcess.Wait(0.05f);
            // A destroyed Unity object compares equal to null, so this checks that Hide destroyed
            // the view and cleared the static reference within the short wait.
            Assert.True(view == null && MTMoreGameView.LastMoreGameView == null);
        }

        [Fact]
        public void ViewShowsTheGameAndItsClickOpensTheLinkWithAnalytics()
        {
            InProcess.Game();
            string gif = Path.Combine(Application.temporaryCachePath, "more.gif");
            File.WriteAllBytes(gif, new byte[] { 71, 73, 70, 56, 57, 97, 1, 0, 1, 0, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x3B });
            MTMoreGameView view = NewView();
            GameObject go = view.gameObject;
            string shown = EffectTests.Printed(() => view.SetInformation(gif, "Tower", "Shoot them all", "Play!", "https://play.example/tower"));
            Assert.Equal(("Tower", "Shoot them all", "Play!"), (MTUtils.FindComponent<Text>(go, "Name").text,
                MTUtils.FindComponent<Text>(go, "Title").text, MTUtils.FindComponent<Text>(go, "PlayText").text));
            AnimatedGifPlayer player = MTUtils.FindComponent<AnimatedGifPlayer>(go, "GifPlay");
            // The test writes the bytes to a file and expects the player to take that path,
            // autoplay and report a single frame.
            Assert.Equal((gif, true, 1), (player.FileName, player.AutoPlay, player.FrameCount));
            Assert.Contains("[Analytics] ShowMoreGame {Name=Tower}", shown);

            string clicked = EffectTests.Printed(() =>
            {
                EngineHost.Click(MTUtils.FindGameObject(go, "Play"));
                EngineHost.Click(go);
            });
            // Splitting on the expected line yields one more piece than there are occurrences, so
            // Length - 1 counts them; the Play button and the card each log once.
            Assert.Equal(2, clicked.Split("[Analytics] ClickMoreGame {Name=Tower}").Length - 1);
            Assert.Equal(2, clicked.Split("[OpenURL] https://play.example/tower").Length - 1);
            Object.Destroy(go);
        }
    }
}
