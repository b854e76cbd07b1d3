/*
 * Root of a level. Awake spawns a platform for the current scene style. The editor-time
 * UpdateModule caches characters, rigidbodies, movers and props, and freezes those rigidbodies.
 * ReadyComplete releases physics, starts movers, subscribes to character death and gold events,
 * and enables prop collisions half a second later. Counters then raise game-end and gold-total
 * events, and the bullet-time methods scale time, animators and tweens together.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MapController : LoadDataTool
{
    /// <summary>
    /// Filled by UpdateModule with the character count and decremented on each death.
    /// </summary>
    public int i_TargetCount;
    public MapTemplate temp_Map;

    public ED_Void ED_OnGameEnd;
    public ED_Void ED_OnCharacterDie;
    public ED_Void_I ED_OnGoldEnd;

    public List<CharacterController> lis_CharacterControllers;
    public List<Rigidbody> lis_AllRigidbody;
    public List<MoveController> lis_MoveController;
    public List<PropController> lis_PropController;
    public bool b_BounsMap;

    /// <summary>
    /// Copied from i_TargetCount in Start, then decremented separately as each character's gold
    /// flight ends.
    /// </summary>
    private int i_TargetCountB;
    private int i_GetGoldCount;

    [ContextMenu("读取静态数据")]
    public override void UpdateModule()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Children on layer 18 are hidden when the data is cached.
            if (transform.GetChild(i).gameObject.layer == 18)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        lis_CharacterControllers.Clear();
        lis_AllRigidbody.Clear();
        lis_MoveController.Clear();
        lis_PropController.Clear();
        var characters = gameObject.GetComponentsInChildren<CharacterController>();
        for (int i = 0; i < characters.Length; i++)
        {
            lis_CharacterControllers.Add(characters[i]);
        }
        i_TargetCount = lis_CharacterControllers.Count;
        var rigidbodys = gameObject.GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < rigidbodys.Length; i++)
        {
            // Only bodies on layers 11 and 13–16 are touched. All of them become kinematic, but
            // only non-static ones are listed, so static ones stay frozen after ReadyComplete.
            if (rigidbodys[i].gameObject.layer == 11 || rigidbodys[i].gameObject.layer == 13 || rigidbodys[i].gameObject.layer == 14 || rigidbodys[i].gameObject.layer == 15 || rigidbodys[i].gameObject.layer == 16)
            {
                if (!rigidbodys[i].gameObject.isStatic)
                {
                    lis_AllRigidbody.Add(rigidbodys[i]);
                }
                rigidbodys[i].isKinematic = true;
            } 
        }
        // Pendant bodies, and characters under a MoveController, are removed from the list so
        // ReadyComplete leaves them kinematic.
        for (int i = 0; i < lis_CharacterControllers.Count; i++)
        {
            if (lis_CharacterControllers[i].prop_Pendant != null)
            {
                lis_AllRigidbody.Remove(lis_CharacterControllers[i].prop_Pendant.sRigidbody);
                lis_CharacterControllers[i].prop_Pendant.sRigidbody.isKinematic = true;
            }
            if (lis_CharacterControllers[i].gameObject.GetComponentInParent<MoveController>()!=null)
            {
                lis_AllRigidbody.Remove(lis_CharacterControllers[i].sRigidbody);
                lis_CharacterControllers[i].sRigidbody.isKinematic = true;
            }
        }
        var moveControllers = gameObject.GetComponentsInChildren<MoveController>();
        for (int i = 0; i < moveControllers.Length; i++)
        {
            lis_MoveController.Add(moveControllers[i]);
        }
        var propControllers = gameObject.GetComponentsInChildren<PropController>();
        for (int i = 0; i < propControllers.Length; i++)
        {
            lis_PropController.Add(propControllers[i]);
        }
    }
    void Awake()
    {
        int signGoods = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle);
        if (b_BounsMap)
        {
            Instantiate(GameSetting.Instance.lis_SceneStyle[signGoods].BounsPlatform, transform);
        }
        else
        {
            Instantiate(SKTools.GetRandom(GameSetting.Instance.lis_SceneStyle[signGoods].lis_PlatformData), transform);
        }
    }
    void Start()
    {
        // Relies on i_TargetCount having been serialized by UpdateModule.
        i_TargetCountB = i_TargetCount;
        
    }
    public void ReadyComplete()
    {
        for (int i = 0; i < lis_MoveController.Count; i++)
        {
            lis_MoveController[i].ReadyComplete();
        }
        for (int i = 0; i < lis_AllRigidbody.Count; i++)
        {
           lis_AllRigidbody[i].isKinematic = false;
        }
        for (int i = 0; i < lis_CharacterControllers.Count; i++)
        {
            lis_CharacterControllers[i].ED_OnGoldFlyEnd += OnCharacterGold;
            lis_CharacterControllers[i].ED_OnDie += OnCharacterDie;
            lis_CharacterControllers[i].b_Start = true;
        }
        // Prop collisions in the first 0.5 s after physics is released cannot break props.
        Singleton<TimerManager>.Instance.DoTime(0.5f, () =>
        {
            for (int i = 0; i < lis_PropController.Count; i++)
            {
                lis_PropController[i].ReadyComplete();
            }
        });
    }
    /// <summary>
    /// Example: three characters yielding 10, 20 and 30 gold give ED_OnGoldEnd(60) when the third
    /// arrives.
    /// </summary>
    private void OnCharacterGold(int count)
    {
        i_TargetCountB--;
        i_GetGoldCount+= count;
        if (i_TargetCountB <= 0)
        {
            ED_OnGoldEnd?.Invoke(i_GetGoldCount);
        }
    }
    /// <summary>
    /// On the last death, ED_OnGameEnd is raised before ED_OnCharacterDie.
    /// </summary>
    private void OnCharacterDie()
    {
        i_TargetCount--;
        if (i_TargetCount <= 0)
        {
            ED_OnGameEnd?.Invoke();
        }
        ED_OnCharacterDie?.Invoke();
    }
    /// <summary>
    /// Scales global time, each character animator's speed and tweens found under the id
    /// MoveController by the same factor.
    /// </summary>
    public void AnimatorBulletTimeStart(float timescale)
    {
        SKTools.TimeSlow(timescale, 0.01f);
        for (int i = 0; i < lis_CharacterControllers.Count; i++)
        {
            if (lis_CharacterControllers[i].an_CharacterAn)
            {
                lis_CharacterControllers[i].an_CharacterAn.speed = timescale;
            }
        }
        var tweens = DOTween.TweensById("MoveController");
        if (tweens!=null)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].timeScale = timescale;
            }
        }
    }
    /// <summary>
    /// Restores time over 0.3 s and resets animator and tween speeds to 1.
    /// </summary>
    public void AnimatorBulletTimeEnd()
    {
        SKTools.TimeSlow(1, 0.3f);
        for (int i = 0; i < lis_CharacterControllers.Count; i++)
        {
            if (lis_CharacterControllers[i].an_CharacterAn)
            {
                lis_CharacterControllers[i].an_CharacterAn.speed =1;
            }
        }
        var tweens = DOTween.TweensById("MoveController");
        if (tweens != null)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].timeScale = 1;
            }
        }
    }
    /// <summary>
    /// Events are cleared first so deaths or gold arriving during the delay raise nothing.
    /// </summary>
    public void DoDestroy(float time)
    {
        ED_OnGameEnd = null;
        ED_OnGoldEnd = null;
        ED_OnCharacterDie = null;
        Singleton<TimerManager>.Instance.DoTime(time, () =>
        {
            Destroy(gameObject);
        });
    }
}
