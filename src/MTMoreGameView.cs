/*
 * Displays one promoted game: SetInformation fills in the GIF player, name, title and button text,
 * and a click logs an analytics event and opens the game's link. The static LastMoreGameView
 * tracks the live instance, which MTMoreGame reads to allow only one view and to hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using OldMoatGames;

public class MTMoreGameView : MonoBehaviour
{
    public static MTMoreGameView LastMoreGameView;

    string mUrl = "";

    string mMoregameName = "";

    void Awake () {
        LastMoreGameView = this;
    }

    /// <summary>
    /// Clears the static only if it still points here, so destroying an older view does not lose
    /// track of a newer one.
    /// </summary>
    void OnDestroy () {
        if (LastMoreGameView == this) LastMoreGameView = null;
    }

    public void SetInformation (string gifPath, string name,  string title, string buttonText, string url)
    {
        AnimatedGifPlayer animatedGifPlayer = MTUtils.FindComponent<AnimatedGifPlayer>(gameObject, "GifPlay");
        animatedGifPlayer.Path = GifPath.PersistentDataPath;
        animatedGifPlayer.FileName = gifPath;
        animatedGifPlayer.AutoPlay = true;
        animatedGifPlayer.Init();

        animatedGifPlayer.GetComponent<RawImage>().color = Color.white;

        mUrl = url;
        MTUtils.FindComponent<Button>(gameObject, "Play").onClick.AddListener(OnClick);
        // Clicks anywhere on the view, not just on the Play button, open the link, so the root
        // object needs its own Button.
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
        MTUtils.FindComponent<Text>(gameObject, "Name").text = name;
        MTUtils.FindComponent<Text>(gameObject, "Title").text = title;
        MTUtils.FindComponent<Text>(gameObject, "PlayText").text = buttonText;

        mMoregameName = name;
        GameApplication.Instance.UnityAnalyticsCustom("ShowMoreGame", "Name", mMoregameName);
    }

    void OnClick () {
        GameApplication.Instance.UnityAnalyticsCustom("ClickMoreGame", "Name", mMoregameName);
        // On WebGL the link is handed to GameApplication instead of Application.OpenURL.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            GameApplication.Instance.OnMiniMoreGameClick(mUrl);
        }
        else
        {
            Application.OpenURL(mUrl);
        }
    }
}
