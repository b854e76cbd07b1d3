/*
 * Application entry component. On Awake it records itself as the instance, sets the frame rate and
 * input, wires the sound lookup proxies, logs in and sends an open-game event. It then picks the
 * saved scene style and loads that style's scene. Focus and pause changes are forwarded to
 * OfflineEarningsPanel as the game opening or closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameApplication : MTApplicationImp {

    public static GameApplication Instance {
        get {
            // When there is no instance yet, a new GameObject gets this component, and its Awake
            // sets _instance.
            return GameApplication._instance ?? (new GameObject()).AddComponent<GameApplication>();
        }
    }

    public static string StartupScene = "TowerScene";

    private static GameApplication _instance = null;

    protected override void Awake() {

        _instance = this;

        base.Awake();
        Application.targetFrameRate = 60;

        SampleSound2D.OnKey2Audio = Sound2DKey2AudioProxy.OnKey2Audio;
        SampleSound2D.OnKey2AudioNoParam = Sound2DKey2AudioProxy.OnKey2AudioNoParam;
        Login();

        Input.multiTouchEnabled = false;

        AnalyticsManager.Send("LoginTimes", "OpenGame", new Dictionary<string, object>{{"data", "OpenGame"}},false);
        // Runs only while the saved flag is 0, then sets it to 1. On that run it stores 0 as the
        // current scene style and 1 as the last one.
        if(PlayerPrefsManager.GetInt("Init-1.0.8(0)", 0) == 0) {
            PlayerPrefsManager.SetInt("Init-1.0.8(0)", 1);
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, 0);
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.LastSceneStyle, 1);
            PlayerPrefsManager.SetInt("S-SceneStyleChange", 0);
        }
        int styleId = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, 0);
        // The saved style id indexes lis_SceneStyle directly, so it must be in range. The result
        // overwrites the TowerScene default.
        StartupScene = GameSetting.Instance.lis_SceneStyle[styleId].SceneStyleName;

        if(StartupScene != "") {
            LoadingScene.GotoScene(StartupScene, "LoadingScene");
        }

    }


    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            OfflineEarningsPanel.OpenGame();
        }
        else
        {
            OfflineEarningsPanel.CloseGame();
        }
    }
    /// <summary>
    /// Pausing counts as closing the game and resuming counts as opening it, the same as losing and
    /// regaining focus.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OfflineEarningsPanel.CloseGame();
        }
        else
        {
            OfflineEarningsPanel.OpenGame();
        }
    }

}
