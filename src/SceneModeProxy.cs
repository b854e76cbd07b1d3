/*
 * Base for scene-mode components bound to a SceneBase subclass through Main. IsRunning is false
 * after Initialize and true between OnModeEnter and OnModeExit; overrides that skip base leave it
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// 场景模式代理
/// </summary>
public class SceneModeProxy<T> : MonoBehaviour where T : SceneBase
{
    public T Main { get; set; }
    /// <summary>
    /// 是否运行中
    /// </summary>
    public bool IsRunning { get; private set; }
    public virtual void Initialize()
    {
        IsRunning = false;
    }

    public virtual void OnModeEnter(MT.LiteFSMState fsm)
    {
        IsRunning = true;
    }

    public virtual void OnModeUpdate(MT.LiteFSMState fsm)
    {

    }

    public virtual void OnModeExit(MT.LiteFSMState fsm)
    {
        IsRunning = false;
    }
}
