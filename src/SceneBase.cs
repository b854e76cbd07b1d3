/*
 * Base scene controller. Awake reads each manager singleton and GameArchives.Inst up front. Update
 * ticks a LiteFSM every frame with Time.deltaTime, and SwitchSceneMode queues the next mode by
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneBase : MonoBehaviour
{
    private MT.LiteFSM mSceneModeFSM = new MT.LiteFSM();

    protected virtual void Awake()
    {
        if (Singleton<PoolManager>.Instance) { }

        if (Singleton<TimerManager>.Instance) { }

        if (Singleton<PanelManager>.Instance) { }

        if (Singleton<AdsManager>.Instance) { }

        if (Singleton<CurrencyManager>.Instance) { }

        GameArchives archives = GameArchives.Inst;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        mSceneModeFSM.Update(Time.deltaTime);
    }

    protected virtual void OnDestroy()
    {
    }

    /**
     *  安全的清理游戏数据
     */
    protected virtual void SafeCleanGame()
    {
    }

    public void SwitchSceneMode<MODEPROXY>()
    {
        // Key is the type's short Name, without namespace.
        mSceneModeFSM.NextState = typeof(MODEPROXY).Name;
    }
}
