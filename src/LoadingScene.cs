/*
 * Switches scenes behind a persistent loading screen: GotoScene records the target and adds the
 * loading scene, whose subclass plays Enter, swaps to the blank scene and then the target, plays
 * Exit and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class LoadingScene : MonoBehaviour
{
    public static bool Loading = false;//全局Loading状态
    public static string NextScene = "";

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="loadingSceneName">Loading场景</param>
    /// <param name="nextSceneName">下一个场景</param>
    public static void GotoScene(string nextSceneName, string loadingSceneName = "LoadingScene")
    {
        // Calls made while a switch is running are ignored, not queued.
        if (Loading)
        {
            return;
        }
        Loading = true;
        //保存下一个场景
        NextScene = nextSceneName;
        //进入Loading场景
        SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
    }

    private void Awake()
    {
        //加载界面需要常驻
        DontDestroyOnLoad(gameObject);
        //初始化Loading状态
        Init();
        //Loading进入
        Enter(() =>
        {
            //Loading界面加载完成，加载下一个场景
            StartCoroutine(LoadNextSceneAsync());
        });
    }

    protected abstract void Init();
    protected abstract void Enter(Action callback);
    protected abstract void Exit(Action callback);


    IEnumerator LoadNextSceneAsync()
    {
        // A single-mode load unloads the other scenes, so the blank scene can free memory before
        // the target loads.
        yield return SceneManager.LoadSceneAsync("LoadingBlankScene");
        yield return SceneManager.LoadSceneAsync(NextScene);
        Exit(() =>
        {
            // 删除LoadingScene场景
            DestroyImmediate(gameObject, true);
            // Loading is cleared only here, so if Exit never calls back, every later GotoScene is
            // ignored.
            Loading = false;
        });
    }

}
