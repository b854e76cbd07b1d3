/*
 * Runs the shooting game loop: it builds a chapter as a list of map templates, loads each map from
 * the pool with slide-in transitions, and swaps the home, game and win panels around it. It
 * listens to the shooting controller for shots and shot ends, and to each map for character
 * deaths, all-dead and gold-finished events. A level ends only when all three flags line up, after
 * which the next map of the chapter is loaded or the chapter is won. Analytics events are sent at
 * each start, finish, retry and exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class GameScene : SceneBase
{
    public ShootingController sShootingController;
    public Transform tran_Start;
    public Transform tran_Center;
    public Transform tran_Out;

    public Transform Tween_Start_2;

    public Transform tran_Scene_Env;
    public ParticleSystem ps_ChapterWin;
    public ParticleSystem ps_LevelUp;
    /// <summary>
    /// These three flags are the conditions DetectionGameOver waits for; they can arrive in any
    /// order.
    /// </summary>
    public bool b_AllCharacterGoldEnd;
    public bool b_AllCharacterDie;
    public bool b_OneShotingEnd;
    public bool b_LoadingMap;
    public string Level = "";
    /// <summary>
    /// Starts true so shots and gold events before the first level begins are ignored.
    /// </summary>
    public bool b_GameEnd = true;
    [HideInInspector] public static GameScene Instance;
    public Transform[] lis_Tower;

    /// <summary>
    /// Null until the first map load; once set, later loads slide towers out and in.
    /// </summary>
    private Transform tran_OldTower;
    private int i_Tower_Index;
    private GamePanel sGamePanel;
    private RPGButton sRPGButton;
    private HomePanel sHomePanel;
    private WinPanel sWinPanel;
    private LosePanel sLosePanel;
    private WeaponSkin sWeaponSkin;
    private MapTemplate temp_Map;
    private MapController sMapController;
    private MapController sOldMap;
    private WeaponTemplate temp_Weapon;
    private Animator an_BounsPlatformBg;
    /// <summary>
    /// Target total of the current map, kept fixed for the accuracy figure, while i_TargetCount
    /// counts down as characters die.
    /// </summary>
    private int i_AllTargetCount;
    private int i_TargetCount;
    private int i_BulletCount;
    /// <summary>
    /// Gold summed across the whole chapter; reset only when a new chapter is built.
    /// </summary>
    private int i_GoldCount;
    private bool b_UseRewardWeapons;
    
    /// <summary>
    /// Maps per chapter, and every how many chapters one map is swapped for a bonus map.
    /// </summary>
    public int i_chapterlevel = 3;
    public int i_chapterbonus = 3;
    public int chapter = 0;
    /// <summary>
    /// Index of the current map in lis_ChapterMap.
    /// </summary>
    public int i_chapterprogress = 0;
    public List<MapTemplate> lis_ChapterMap = new List<MapTemplate>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Subscribed in Awake so shot events reach this scene from the first map onward.
        sShootingController.ED_OnOneShotingEnd += OnOneShotingEnd;
        sShootingController.ED_OnDoShoting += OnDoShoting;
        OfflineEarningsPanel.OpenGame();
    }

    protected override void Start()
    {
        base.Start();
        LoadWeapon();
        LoadHomeUI();
        // Load type 1 builds the first chapter before its first map is placed.
        LoadLevelMap(1, null);
    }

    public void LoadWeapon()
    {
        // While the player holds any reward rpg it takes priority; the rpg prefab is loaded only
        // when a different weapon is currently held.
        if (GoodsManager.GetCount(GoodsType.RewardWeapons, "rpg") > 0)
        {
            b_UseRewardWeapons = true;
            if (temp_Weapon == null || !temp_Weapon.key.Equals("rpg"))
            {
                temp_Weapon = WeaponTemplate.Tem("rpg");
                GameObject go = sShootingController.LoadWeapon(temp_Weapon);
                sWeaponSkin = go?.GetComponent<WeaponSkin>();
            }
        }
        else
        {
            b_UseRewardWeapons = false;
            if (temp_Weapon == null)
            {
                // Falls back to the equipped weapon, defaulting to "98k", and reloads the prefab
                // only if its key differs from the current one.
                string weapon = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
                temp_Weapon = WeaponTemplate.Tem(weapon);
                GameObject go = sShootingController.LoadWeapon(temp_Weapon);
                sWeaponSkin = go?.GetComponent<WeaponSkin>();
            }
            else
            {
                string weapon = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
                if (!weapon.Equals(temp_Weapon.key))
                {
                    temp_Weapon = WeaponTemplate.Tem(weapon);
                    GameObject go = sShootingController.LoadWeapon(temp_Weapon);
                    sWeaponSkin = go?.GetComponent<WeaponSkin>();
                }
            }

            // The skin is reapplied on every call in this branch, even when the weapon did not
            // change.
            sWeaponSkin?.LoadSkin(temp_Weapon);
        }
    }

    private void LoadHomeUI()
    {
        // The button is created once and kept across home and game screens.
        if (sRPGButton == null)
        {
            sRPGButton = Singleton<PanelManager>.Instance.Create<RPGButton>("UI/Prefabs/RPGButton",
                GameObject.Find("UICanva/Canvas"), null, PanelManager.OpenType.None);
        }

        // When coming from the game panel, the home panel is created only in the close callback,
        // after the game panel has faded out.
        if (sGamePanel != null)
        {
            Singleton<PanelManager>.Instance.ClosePanel(sGamePanel, PanelManager.CloseType.FadeOutAndDestroy,
                delegate
                {
                    if (sHomePanel == null)
                    {
                        sHomePanel = Singleton<PanelManager>.Instance.Create<HomePanel>("UI/Prefabs/HomePanel",
                            GameObject.Find("UICanva/Canvas"), delegate(HomePanel panel)
                            {
                                panel.ED_OnLevelUp += OnLevelUp;
                                panel.ED_OnHomePanelTouchStart += OnHomePanelTouchStart;
                            });
                    }
                });
        }
        else if (sHomePanel == null)
        {
            sHomePanel = Singleton<PanelManager>.Instance.Create<HomePanel>("UI/Prefabs/HomePanel",
                GameObject.Find("UICanva/Canvas"), delegate(HomePanel panel)
                {
                    panel.ED_OnLevelUp += OnLevelUp;
                    panel.ED_OnHomePanelTouchStart += OnHomePanelTouchStart;
                });
        }

        // A touch on the shooting controller then starts the chapter through
        // OnTouchDownStartChapter.
        sShootingController.ED_OnTouch += OnTouchDownStartChapter;
    }

    private void LoadGameUI(ED_Void callback = null)
    {
        if (sHomePanel != null)
        {
            Singleton<PanelManager>.Instance.ClosePanel(sHomePanel, PanelManager.CloseType.FadeOutAndDestroy,
                delegate
                {
                    // The game panel is created after the home panel has faded out, and the
                    // callback runs only after that.
                    sGamePanel = Singleton<PanelManager>.Instance.Create<GamePanel>("UI/Prefabs/GamePanel",
                        GameObject.Find("UICanva/Canvas"), new ED_1Param<GamePanel>(delegate(GamePanel panel)
                        {
                            panel.b_BounsMap = sMapController.b_BounsMap;
                            panel.lis_ChapterMap = lis_ChapterMap;
                            panel.TagerCount = i_TargetCount;
                            panel.ED_OnGamePanelClickOut += OnGamePanelClickOut;
                            panel.ED_OnGamePanelClickReset += OnGamePanelClickReset;
                        }), PanelManager.OpenType.Animator, 1f);

                    callback?.Invoke();

                    // Raycasts are blocked while a shot is still in progress, so panel buttons
                    // can't be pressed mid-shot.
                    sGamePanel.SetBlocksRaycasts(b_OneShotingEnd);
                });
            return;
        }

        sGamePanel = Singleton<PanelManager>.Instance.Create<GamePanel>("UI/Prefabs/GamePanel",
            GameObject.Find("UICanva/Canvas"), new ED_1Param<GamePanel>(delegate(GamePanel panel)
            {
                panel.b_BounsMap = sMapController.b_BounsMap;
                panel.lis_ChapterMap = lis_ChapterMap;
                panel.ED_OnGamePanelClickOut += OnGamePanelClickOut;
                panel.ED_OnGamePanelClickReset += OnGamePanelClickReset;
            }), PanelManager.OpenType.Animator, 1f);
        sGamePanel.SetBlocksRaycasts(b_OneShotingEnd);
        callback?.Invoke();
    }

    private void Chapter()
    {
        // The list is rebuilt from scratch each time, so any previous chapter's maps are dropped.
        lis_ChapterMap.Clear();
        chapter = GameArchives.ChapterIndex;

        // Test builds with exactly three debug maps play those maps as the chapter.
        if (GameArchives.IsTestFlightPackage() && DebugPanel.lis_MapTemp.Count == 3)
        {
            for (int i = 0; i < DebugPanel.lis_MapTemp.Count; i++)
            {
                lis_ChapterMap.Add(DebugPanel.lis_MapTemp[i]);
            }

            return;
        }

        if (string.IsNullOrEmpty(Level))
        {
            if (chapter < GameSetting.Instance.i_MaxChapterCount)
            {
                // Chapters below the maximum use fixed level indices: chapter 2 with 3 maps per
                // chapter asks for LevelIndex 4, 5 and 6.
                for (int i = 1; i <= i_chapterlevel; i++)
                {
                    MapTemplate mapTemp =
                        GameArchives.MapTemp.Find((MapTemplate item) =>
                            item.LevelIndex == (chapter - 1) * i_chapterlevel + i);
                    if (mapTemp == null)
                    {
                        // A missing index falls back to a random template not already chosen and
                        // with LevelIndex at most 1000; the loop keeps drawing, so enough such
                        // templates must exist.
                        mapTemp = SKTools.GetRandom(GameArchives.MapTemp);
                        while (lis_ChapterMap.Contains(mapTemp) || mapTemp.LevelIndex > 1000)
                        {
                            mapTemp = SKTools.GetRandom(GameArchives.MapTemp);
                        }
                    }

                    lis_ChapterMap.Add(mapTemp);
                }
            }
            else
            {
                // Past the last fixed chapter every map is random under the same uniqueness and
                // index rules.
                for (int i = 0; i < i_chapterlevel; i++)
                {
                    MapTemplate mapTemp = SKTools.GetRandom(GameArchives.MapTemp);
                    while (lis_ChapterMap.Contains(mapTemp) || mapTemp.LevelIndex > 1000)
                    {
                        mapTemp = SKTools.GetRandom(GameArchives.MapTemp);
                    }

                    lis_ChapterMap.Add(mapTemp);
                }
            }
            // With the default of 3, chapters 3, 6, 9 and so on swap their last map for bonus
            // "b_1" to "b_4" (the int upper bound is exclusive), placed at position 0, 1 or 2.
            if (GameArchives.ChapterIndex % i_chapterbonus == 0)
            {
                lis_ChapterMap.RemoveAt(lis_ChapterMap.Count - 1);
                MapTemplate bounsTemp = MapTemplate.Tem("b_" + UnityEngine.Random.Range(1, 5));
                lis_ChapterMap.Insert(UnityEngine.Random.Range(0, 3), bounsTemp);
            }
        }
        else
        {
            // A set Level plays a single map: "0" means map "1_" plus the current level index,
            // anything else is used as the template key.
            if(Level == "0")
                lis_ChapterMap.Add(MapTemplate.Tem("1_" + GameArchives.LevelIndex));
            else
                lis_ChapterMap.Add(MapTemplate.Tem(Level));

        }
    }

    private void LoadLevelMap(int loadType, ED_Void callback)
    {
        //1.开始，2.重玩，3.下一关
        switch (loadType)
        {
            // Start: builds a fresh chapter and resets gold and progress.
            case 1:
                Chapter();
                i_GoldCount = 0;
                i_chapterprogress = 0;
                break;
            // Replay: restarts the chapter from its first map; sGamePanel must exist here.
            case 2:
                i_chapterprogress = 0;
                b_AllCharacterDie = false;
                sGamePanel.OnReset();
                break;
            // Next: moves to the following map; DetectionGameOver only asks for this while maps
            // remain.
            case 3:
                i_chapterprogress++;
                break;
        }

        temp_Map = lis_ChapterMap[i_chapterprogress];

        if (sMapController)
        {
            // The previous map is kept so it can slide out while the new one slides in.
            sOldMap = sMapController;
        }

        // From the second load on, the current tower becomes the outgoing one and the index
        // advances with wrap: with three towers, index 2 moves on to 0.
        if (tran_OldTower != null)
        {
            tran_OldTower = lis_Tower[i_Tower_Index];
            i_Tower_Index++;
            if (i_Tower_Index >= lis_Tower.Length)
            {
                i_Tower_Index = 0;
            }

            // Unfinished tower slides are killed before new ones start.
            DOTween.Kill("Tower");
        }

        sShootingController.ED_OnLevelTouch += OnTouchDownStartGame;
        // Map instances come from the pool and are returned through DoDestroy.
        GameObject go = Singleton<PoolManager>.Instance.CreatePool(temp_Map.LevelPrefab, PoolType.Map, null);
        sMapController = go.GetComponent<MapController>();

        // Counters restart per map; both target counts come from the map's own target count.
        i_BulletCount = 0;
        i_AllTargetCount = sMapController.i_TargetCount;
        i_TargetCount = sMapController.i_TargetCount;
        if (sGamePanel)
        {
            sGamePanel.OnUpdateBullet(i_TargetCount, sMapController.b_BounsMap);
        }

        sMapController.temp_Map = temp_Map;
        sMapController.ED_OnCharacterDie += OnCharacterDie;
        sMapController.ED_OnGameEnd += OnAllCharacterDie;
        sMapController.ED_OnGoldEnd += OnAllCharacterGoldEnd;

        sShootingController.sMapController = sMapController;

        if (sMapController.b_BounsMap)
        {
            // Bonus maps get an extra animated background, which is sent out when the next map
            // loads.
            an_BounsPlatformBg = Instantiate(GameSetting.Instance.BounsPlatformBg).GetComponent<Animator>();
        }

        b_LoadingMap = true;
        // With no previous map there is no transition: the map is readied at once and a bonus map
        // drops the scene environment 150 units immediately.
        if (sOldMap == null)
        {
            sMapController.ReadyComplete();

            sShootingController.StartGame();
            callback?.Invoke();

            if (sMapController.b_BounsMap)
            {
                tran_Scene_Env.position += new Vector3(0, -150, 0);
            }
        }
        else
        {
            if (sMapController.b_BounsMap)
            {
                // Moving into a bonus map lowers the environment to y -150 over one second;
                // leaving one raises it back to 0.
                tran_Scene_Env.DOMoveY(-150, 1).SetEase(Ease.Linear);
            }

            if (sOldMap.b_BounsMap)
            {
                an_BounsPlatformBg.SetTrigger("t_out");
                tran_Scene_Env.DOMoveY(0, 1).SetEase(Ease.Linear);
                // The map after a bonus map enters from Tween_Start_2 instead of tran_Start.
                go.transform.position = Tween_Start_2.position;
            }
            else
            {
                go.transform.position = tran_Start.position;
            }

            sOldMap.transform.DOMove(tran_Out.position, 1).SetEase(Ease.Linear);
            // The old map is destroyed after one second, matching its slide-out.
            sOldMap.DoDestroy(1);

            // After a 0.1 s delay the new map slides in over one second, and only when it arrives
            // does play start, the callback run and the panel accept input again.
            sMapController.transform.DOMove(tran_Center.position, 1).SetEase(Ease.Linear).SetDelay(0.1f).OnComplete(
                delegate()
                {
                    sShootingController.b_InGame = true;
                    sMapController.ReadyComplete();
                    b_LoadingMap = false;
                    sShootingController.StartGame();
                    callback?.Invoke();

                    b_GameEnd = false;
                    if (sGamePanel)
                    {
                        sGamePanel.SetBlocksRaycasts(true);
                    }
                });
        }


        // On the first load, the tower at the current index is just shown at the centre.
        if (lis_Tower.Length != 0)
        {
            if (tran_OldTower == null)
            {
                tran_OldTower = lis_Tower[i_Tower_Index];
                tran_OldTower.gameObject.SetActive(true);

                tran_OldTower.transform.position = tran_Center.position;
            }
            else
            {
                tran_OldTower.transform.position = tran_Center.position;

                // Later loads slide the old tower out and hide it, and a new tower slides in only
                // for non-bonus maps.
                tran_OldTower.DOMove(tran_Out.position, 1).SetEase(Ease.Linear).OnComplete(
                    delegate()
                    {
                        tran_OldTower.gameObject.SetActive(false);
                    }).SetId("Tower");

                if (!sMapController.b_BounsMap)
                {
                    lis_Tower[i_Tower_Index].position = tran_Start.position;
                    lis_Tower[i_Tower_Index].gameObject.SetActive(true);

                    lis_Tower[i_Tower_Index].DOMove(tran_Center.position, 1).SetEase(Ease.Linear).SetDelay(
                        0.1f).SetId("Tower");
                }
            }
        }

        // The reload animation plays on start and replay but not when moving to the next map of
        // the chapter.
        if(loadType != 3) 
            sShootingController.PlayReloadingAn();
        sShootingController.ResetSights();
    }

    private void OnTouchDownStartChapter()
    {
        #region 上报数据

        string name = "chapter";
        string value = "start";
        Dictionary<string, object> v = new Dictionary<string, object>();
        // Reports the chapter start with the current chapter index.
        v.Add("chapter", GameArchives.ChapterIndex);
        AnalyticsManager.Send(name, value, v);

        #endregion
        // Clearing b_GameEnd lets OnDoShoting and the end-of-level checks count again.
        b_GameEnd = false;
        LoadGameUI();
    }

    private void OnTouchDownStartGame()
    {
        #region 上报数据

        string name = "level";
        string value = "start";
        Dictionary<string, object> v = new Dictionary<string, object>();
        // Reports a label such as "2_1" for the first map of chapter 2, since progress is
        // zero-based.
        v.Add("chapter_level", GameArchives.ChapterIndex + "_" + (i_chapterprogress + 1));
        v.Add("count", GameArchives.LevelIndex);
        v.Add("map_name", temp_Map.LevelPrefab);
        AnalyticsManager.Send(name, value, v);

        #endregion
        b_GameEnd = false;
    }

    private void OnHomePanelTouchStart()
    {
    }

    private void OnLevelUp()
    {
        if (ps_LevelUp)
        {
            ps_LevelUp.Play();
        }
    }

    private void OnGamePanelClickOut()
    {
        #region 上报数据

        string name = "click";
        string value = "out";
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("chapter_level", GameArchives.ChapterIndex + "_" + (i_chapterprogress + 1));
        v.Add("count", GameArchives.LevelIndex);
        v.Add("map_name", temp_Map.LevelPrefab);
        AnalyticsManager.Send(name, value, v);

        #endregion
        
        // Leaving returns to the home screen and reloads the chapter's first map behind it.
        sShootingController.EndGame();
        LoadHomeUI();
        LoadLevelMap(2, null);
    }

    private void OnGamePanelClickReset()
    {
        #region 上报数据

        string name = "click";
        string value = "restart";
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("chapter_level", GameArchives.ChapterIndex + "_" + (i_chapterprogress + 1));
        v.Add("count", GameArchives.LevelIndex);
        v.Add("map_name", temp_Map.LevelPrefab);
        AnalyticsManager.Send(name, value, v);

        #endregion
        // Restart stays on the game panel and replays from the chapter's first map.
        sShootingController.EndGame();
        LoadLevelMap(2, null);
    }

    private void OnWinPanelClickNext()
    {
        Singleton<PanelManager>.Instance.ClosePanel(sWinPanel, PanelManager.CloseType.FadeOutAndDestroy, null);
        
        ED_Void openHome = null;

        // The weapon is refreshed before the next chapter loads; ChapterIndex was already advanced
        // when the chapter was won.
        LoadWeapon();
        
        openHome += LoadHomeUI;

        // Type 1 builds the new chapter, and the home UI opens as the callback once the new map is
        // in place.
        LoadLevelMap(1, openHome);
    }

    private void OnLosePanelClickAgain()
    {
        #region 上报数据

        string name = "level";
        string value = "retry";
        Dictionary<string, object> v = new Dictionary<string, object> { { "chapter_level", GameArchives.ChapterIndex + "_" + (i_chapterprogress + 1) }, { "count", GameArchives.LevelIndex}, { "map_name", temp_Map.LevelPrefab } };
        AnalyticsManager.Send(name, value, v);

        #endregion

        Singleton<PanelManager>.Instance.ClosePanel(sLosePanel, PanelManager.CloseType.FadeOutAndDestroy, null);
        
        ED_Void openHome = null;
        // The home UI and the weapon reload run as the callback after the retry map is in place.
        openHome += LoadHomeUI;
        openHome += LoadWeapon;

        LoadLevelMap(2, openHome);
    }

    public void PopupTips()
    {
        SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
        // Shows a random line from a string template together with a medium haptic tap.
        PopupTipsPanel.PopupStarTips(SKTools.GetRandomString(StringTemplate.Tem("@1012").text));
    }

    private void OnLoadNewMap()
    {
    }

    private void OnDoShoting()
    {
        // Shots fired while no level is running are not counted.
        if (b_GameEnd) return;

        i_BulletCount++;

        if (temp_Weapon.ReloadBullet)
        {
            // For weapons that need reloading, the reload animation is hooked to the end-of-shot
            // event.
            sShootingController.ED_OnOneShotingEnd += sShootingController.PlayReloadingAn;
        }

        if (b_UseRewardWeapons)
        {
            // Each shot spends one reward rpg; when none are left, LoadWeapon switches back to the
            // equipped weapon.
            GoodsManager.ExpendGoods(GoodsType.RewardWeapons, "rpg", 1, "null");
            if (GoodsManager.GetCount(GoodsType.RewardWeapons, "rpg") <= 0)
            {
                LoadWeapon();
            }
        }
    }

    private void OnCharacterDie()
    {
        // The remaining-target count is only tracked while the game panel exists.
        if (sGamePanel)
        {
            i_TargetCount--;
            sGamePanel.OnShotingUpdateBullet(i_TargetCount);
        }
    }

    private void OnAllCharacterGoldEnd(int goldCount)
    {
        // Gold is added even after the level has ended, but the end flag is set only while it is
        // running.
        i_GoldCount += goldCount;

        if (!b_GameEnd)
        {
            b_AllCharacterGoldEnd = true;
            DetectionGameOver();
        }
    }

    private void OnAllCharacterDie()
    {
        if (!b_GameEnd)
        {
            if (sGamePanel)
            {
                // Input is blocked at once; the level ends only after the current shot has
                // finished.
                sGamePanel.SetBlocksRaycasts(false);
            }

            b_AllCharacterDie = true;

            if (b_OneShotingEnd)
            {
                sShootingController.b_InGame = false;
                DetectionGameOver();
            }
        }
    }

    private void OnOneShotingEnd(bool end)
    {
        // Whichever comes last, the all-dead event or the shot end, triggers the end check.
        b_OneShotingEnd = end;
        if (b_AllCharacterDie)
        {
            sShootingController.b_InGame = false;
            DetectionGameOver();
        }
        else
        {
            if (sGamePanel)
            {
                sGamePanel.SetBlocksRaycasts(end);
            }
        }
    }

    private void DetectionGameOver()
    {
        // The level ends only when the shot has finished, every character is dead and all gold has
        // been collected.
        if (!b_OneShotingEnd) return;

        if (b_AllCharacterDie)
        {
            if (!b_AllCharacterGoldEnd)
            {
                return;
            }

            Singleton<TimerManager>.Instance.DoKill("GameEnd");
            if (sGamePanel)
            {
                sGamePanel.SetBlocksRaycasts(false);
            }

            sShootingController.EndGame();


            // Flags are cleared so the next map starts with a clean check.
            b_GameEnd = true;
            b_AllCharacterDie = false;
            b_AllCharacterGoldEnd = false;

            #region 上报数据

            string name = "level";
            string value = "finish";
            Dictionary<string, object> v = new Dictionary<string, object>();
            v.Add("count", GameArchives.LevelIndex);
            v.Add("chapter_level", GameArchives.ChapterIndex + "_" + (i_chapterprogress + 1));
            v.Add("map_name", temp_Map.LevelPrefab);
            AnalyticsManager.Send(name, value, v);

            #endregion

            // With three maps, progress 0 or 1 goes on to the next map; progress 2 wins the
            // chapter.
            if (i_chapterprogress < lis_ChapterMap.Count - 1)
            {
                ED_Void loadMap = null;
                
                GameArchives.AddLevelIndex();

                sGamePanel.OnEndOneLevel();

                GameObject goAccuracy = MTUtils.InstantiateDump("UI/Prefabs/PopupAccuracyPanel",
                    GameObject.Find("UICanva/Canvas_Top"));
                Animator an_accuracy = goAccuracy.GetComponent<Animator>();
                Text tx_count = MTUtils.FindComponent<Text>(goAccuracy, "tx_count");
                tx_count.text = "1%";
                // Accuracy is targets over bullets: 5 targets with 8 bullets gives 62, and 100 or
                // more shows a praise tip.
                int accuracy = (int)(i_AllTargetCount / ((float)i_BulletCount) * 100);
                // SetUpdate(true) makes the count-up ignore Time.timeScale; it runs from 1 to the
                // accuracy over 0.8 s, then after 1.5 s the popup leaves and the next map loads.
                DOTween.To(() => 1, delegate(int a)
                {
                    tx_count.text = a + "%";
                    an_accuracy.SetBool("b_jump", true);
                }, accuracy, 0.8f).SetUpdate(true).OnComplete(delegate()
                {
                    if (accuracy >= 100)
                    {
                        PopupTips();
                    }
                    an_accuracy.SetBool("b_jump", false);
                    Singleton<TimerManager>.Instance.DoTime(1.5f, delegate()
                    {
                        an_accuracy.SetTrigger("t_out");

                        LoadLevelMap(3, loadMap);
                    });
                });
            }
            else
            {
                // Advances both the level and chapter indices, then swaps the game panel for the
                // win panel, which receives the chapter's gold and the bullet count of the last
                // map.
                GameArchives.AddLevelIndex();

                sGamePanel.OnEndOneLevel();
                
                GameArchives.AddChapterIndex();

                ps_ChapterWin.Play();
                
                SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
                
                Singleton<PanelManager>.Instance.ClosePanel(sGamePanel, PanelManager.CloseType.FadeOutAndDestroy, null);

                sWinPanel = Singleton<PanelManager>.Instance.Create<WinPanel>("UI/Prefabs/WinPanel",
                    GameObject.Find("UICanva/Canvas"), new ED_1Param<WinPanel>(delegate(WinPanel panel)
                    {
                        panel.i_GoldCount = i_GoldCount;
                        panel.lis_ChapterMap = lis_ChapterMap;
                        panel.i_ResidueBullet = i_BulletCount;

                        panel.ED_OnClickNext += OnWinPanelClickNext;
                    }), PanelManager.OpenType.Animator, 1f);


                // Shooting stays off until the win panel's next button loads a new chapter.
                sShootingController.b_InGame = false;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Key "n" marks every character dead and all gold collected; the shot must still have
        // ended for the level to finish.
        if (Input.GetKeyDown("n"))
        {
            b_AllCharacterDie = true;
            b_AllCharacterGoldEnd = true;
            DetectionGameOver();
        }

        if (Input.GetKeyDown("s"))
        {
            // Key "s" logs an effect texture path and opens it in mspaint.exe.
            string finalPath = Application.dataPath + "\\Game\\Resources\\Effect\\Textures\\broken_bomb_Burst_1.png";
            Debug.LogError(finalPath);
            Process.Start("mspaint.exe", finalPath);
        }

        if (Input.GetKeyDown("a"))
        {
            // Key "a" plays a gold-fly animation and adds 100 gold when it finishes.
            SampleSound2D.PlayEffect("gold_get");
            Singleton<PanelManager>.Instance.Create<GoldFlyPanel>("UI/Prefabs/GoldFlyPanel",
                GameObject.Find("UICanva/Canvas_Top"), new ED_1Param<GoldFlyPanel>(delegate(GoldFlyPanel panel)
                {
                    panel.StartPoint = panel.transform.position;
                    panel.GoldCount = 100;
                    panel.ED_OnPlayEnd += delegate()
                    {
                        Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, 100, "WeaponPanel_getGold");
                    };
                }), PanelManager.OpenType.None);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
