/*
 * Keeps the player's saved progress as static state stored in PlayerPrefs: login days, level and
 * chapter indices, fastest time, experience with its level unlocks, the subscription flag and
 * weapon-skin unlock progress. The first read of Inst creates the object and runs Init, which sets
 * the subscription flag, starts listening for subscription changes and does the login bookkeeping;
 * the other static members work without Inst. Experience goes through AddExp, which caps it, saves
 * it and handles every level crossed. Skin unlocks compare counters held by GoodsManager with each
 * skin template's Condition.
 */
using DG.Tweening;
using JaldeRix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameArchives
{
    /// <summary>
    /// The MapTemp getter fills this from MapTemplate.Lis() on first read and returns the same list
    /// after that.
    /// </summary>
    private static List<MapTemplate> lis_MapTemp;
    private static List<WeaponTemplate> lis_WeaponTemp;

    public static List<MapTemplate> MapTemp
    {
        get
        {
            if (lis_MapTemp == null)
            {
                lis_MapTemp = MapTemplate.Lis();
            }
            return lis_MapTemp;
        }
        private set { }
    }

    public static List<WeaponTemplate> WeaponTemp
    {
        get
        {
            if (lis_WeaponTemp == null)
            {
                lis_WeaponTemp = WeaponTemplate.Lis();
            }
            return lis_WeaponTemp;
        }
        private set { }
    }

    /// <summary>
    /// Init is guarded by isInit, so Init runs at most once even if it is also called directly
    /// before the first read of Inst.
    /// </summary>
    public static GameArchives Inst
    {
        get
        {
            if (_gamearchives == null)
            {
                _gamearchives = new GameArchives();
                Init();
            }
            return _gamearchives;
        }
    }

    public static SpriteRenderer sSpriteRenderer { get; set; }
   
    private static GameArchives _gamearchives = null;

    /// <summary>
    /// Both fields take the time at which the class's statics were first initialised.
    /// </summary>
    public static DateTime s_start_game_time = DateTime.Now;
    public static DateTime s_end_game_time = DateTime.Now;

    #region 地图游戏数据
    public class MapDataCollect
    {
        public int Garde;
        public float DrawLength;
        public int PlayCount;
        public int Pass;
        public int ThreeStarPass;

        public MapDataCollect(int garde, float drawlength, int playcount, int pass, int three)
        {
            this.Garde = garde;
            this.DrawLength = drawlength;
            this.PlayCount = playcount;
            this.Pass = pass;
            this.ThreeStarPass=three;
        }

        /// <summary>
        /// Joins Pass and ThreeStarPass with a semicolon and shows negatives as zero, so Pass 3 and
        /// ThreeStarPass -1 give "3;0".
        /// </summary>
        public string GetV6()
        {
            return (Pass > 0 ? Pass : 0) + ";" + (ThreeStarPass > 0 ? ThreeStarPass : 0);
        }
    }

    /// <summary>
    /// A two-level lookup of MapDataCollect entries, with an int outer key and a string inner key.
    /// It starts empty.
    /// </summary>
    public static Dictionary<int, Dictionary<string, MapDataCollect>> Dic_MapDataCollect = new Dictionary<int, Dictionary<string, MapDataCollect>>();
    #endregion

    private static bool isInit = false;

    /// <summary>
    /// UseGoods lets a call through when this is true, so with false returned an item must be owned
    /// before it can be equipped.
    /// </summary>
    public static bool IsTestFlightPackage()
    {
        return false;
    }

    public static void Init()
    {
        if (!isInit)
        {
            isInit = true;
          
            // The subscription flag is set before Login, so the banner call that Login schedules
            // on first launch already sees the correct VIP state.
            InitSubscription();
            Login();
        }
    }

    public static int LoginTimes { get; private set; }

    /// <summary>
    /// LoginTimes counts distinct calendar days on which the game started. A first launch (stored
    /// count 0) also schedules the banner, writes two init flags and grants the starting items, and
    /// the date check then raises the count from 0 to 1.
    /// </summary>
    static void Login()
    {
        LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
        if(LoginTimes == 0)
        {
            Singleton<TimerManager>.Instance.DoTime(10, ShowBanner);
            PlayerPrefsManager.SetInt("Init-5-14", 1);
            PlayerPrefsManager.SetInt("Init-5-28", 1);
         
            InitFirstSkin();
        }
        // The date is built as Year-Month-Day with no zero padding. It is only compared for
        // equality with the saved string, so a second start on the same day changes nothing.
        string lastday = $"{DateTime.Now.Year}-{DateTime.Now.Month}-{DateTime.Now.Day}";
        if (lastday != PlayerPrefs.GetString("GA-LastLoginDate",""))
        {
            LoginTimes++;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString("GA-LastLoginDate", lastday);
            AnalyticsManager.Send("LoginTimes", "GameScene", new Dictionary<string, object>() { { "data", LoginTimes.ToString() } }, true);
        }
    }

    /// <summary>
    /// Gives a first-time player 50 gold, sets chapter and level to 1, grants and equips the "98k"
    /// weapon and its "98k_0" skin, and marks "awm" under the WaitLevelUp sign.
    /// </summary>
    static void InitFirstSkin()
    {
        Singleton<CurrencyManager>.Instance.GetCurrency(CurrencyType.Gold);
        Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, 50, "init");
        PlayerPrefsManager.SetInt("GA-ChapterIndex", 1);
        PlayerPrefsManager.SetInt("GA-LevelIndex", 1);
        // Each item is added before it is used because UseGoods only equips items the player owns.
        GoodsManager.AddGoods(GoodsType.Weapon, "98k");
        GoodsManager.UseGoods(GoodsType.Weapon, "98k");
        GoodsManager.AddGoods(GoodsType.WeaponSkin, "98k_0");
        GoodsManager.UseGoods(GoodsType.WeaponSkin, "98k_0");
        GoodsManager.SignGoods(GoodsType.Weapon, SignActionType.WaitLevelUp, "awm");
    }

    #region 更快的时间

    public static TimeSpan PlayerFastestTime { get; set; }

    /// <summary>
    /// A Ticks value of 0 means no record yet, so the first time is always accepted. The result is
    /// true only on a new record: with a best of 90 s, 85 s is stored and returns true, and 95 s
    /// returns false. The value is saved as a tick-count string.
    /// </summary>
    public static bool SetPlayerGameNewTime(TimeSpan time)
    {
        if (PlayerFastestTime.Ticks > time.Ticks || PlayerFastestTime.Ticks == 0)
        {
            PlayerFastestTime = time;
            PlayerPrefs.SetString("GA-PlayerFastestTime", PlayerFastestTime.Ticks.ToString());
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion

    #region 订阅

    static void InitSubscription()
    {
        // The flag is set from the current subscription state before the handler is registered, so
        // later change events only need to report differences.
        SetVip(GameApplication.Instance.IsSubscriptionEffectivity());
        GameApplication.Instance.onIapSubscriptionUpdated += OnSubscriptionChange;
    }

    public static void OnSubscriptionChange()
    {
        // SetVip runs only when the state has actually changed, which avoids redundant banner
        // refreshes on repeated update events.
        bool sub = GameApplication.Instance.IsSubscriptionEffectivity();
        if (sub != isVip)
        {
            SetVip(sub);
        }
    }

    private static bool isVip = false;
    /// <summary>
    /// Every call refreshes the banner, even when the value is unchanged.
    /// </summary>
    public static void SetVip(bool vip)
    {
        isVip = vip;
        ShowBanner();
    }

    public static bool IsVip()
    {
        return isVip;
    }

    public static void ShowBanner()
    {
        if (isVip)
        {
            GameApplication.Instance.HideBanner();
        }
        else
        {
            GameApplication.Instance.ShowBannerNoRemote(false);
        }
    }
    #endregion

    #region 等级与经验

    public static int PlayerExp { get; set; }
    public static ExpTemplate PlayerExpTemp { get; set; }
    /// <summary>
    /// Filled when the class is first initialised. It must hold at least one template, because
    /// index 0 and the last index are read directly.
    /// </summary>
    static List<ExpTemplate> lis_ExpTemplate = ExpTemplate.Lis();
    /// <summary>
    /// Returns the number of levels gained. With MaxExp values 100, 250 and 500 for levels 1–3 and
    /// PlayerExp 90 at level 1, adding 200 gives 290, GetExpTemp picks level 3, and levels 2 and 3
    /// are processed, so the result is 2. If PlayerExpTemp is null, no level is counted and it
    /// stays null, so it must be assigned before level-ups can register.
    /// </summary>
    public static int AddExp(int exp)
    {
        PlayerExp += exp;
        // Experience is capped at the last template's MaxExp, so GetExpTemp can never look past
        // the final level.
        if (PlayerExp > lis_ExpTemplate[lis_ExpTemplate.Count - 1].MaxExp)
        {
            PlayerExp = lis_ExpTemplate[lis_ExpTemplate.Count - 1].MaxExp;
        }
        PlayerPrefs.SetInt("GA-PlayerExp", PlayerExp);
        PlayerPrefs.Save();
        
        ExpTemplate now = GetExpTemp();
        int uplevel = 0;
        if (PlayerExpTemp != null && now.key != PlayerExpTemp.key)
        {
            for (int i = 0; i < lis_ExpTemplate.Count; i++)
            {
                if (lis_ExpTemplate[i].Level > PlayerExpTemp.Level && lis_ExpTemplate[i].Level <= now.Level)
                {
                    uplevel++;
                    // Called once for each level crossed, so the saved key ends up as the highest
                    // new level's key.
                    SetUpLevelExpTemp(lis_ExpTemplate[i].key);
                    // An empty GiftIcon means the level has no reward, and its UnclockGift string
                    // is not parsed.
                    if (lis_ExpTemplate[i].GiftIcon != "")
                    {
                        UnclockObjectives(lis_ExpTemplate[i].GiftIcon, lis_ExpTemplate[i].UnclockGift);
                    }
                }
            }
            PlayerExpTemp = now;
        }
        return uplevel;
    }
    /// <summary>
    /// Returns the first template whose MaxExp is above PlayerExp, so MaxExp works as that level's
    /// exclusive upper bound. The last template is returned once earlier ones are exceeded: with
    /// 100, 250 and 500, exp 99 gives the first template, 100 gives the second, and 600 gives the
    /// third.
    /// </summary>
    public static ExpTemplate GetExpTemp()
    {
        ExpTemplate template = lis_ExpTemplate[0];
        for (int i = 0; i < lis_ExpTemplate.Count; i++)
        {
            if (PlayerExp >= lis_ExpTemplate[i].MaxExp && i != lis_ExpTemplate.Count - 1)
            {
                template = lis_ExpTemplate[i];
            }
            else
            {
                template = lis_ExpTemplate[i];
                break;
            }
        }
        return template;
    }
    /// <summary>
    /// Returns the fraction of the current band, measured from the previous template's MaxExp. With
    /// 100, 250 and 500, exp 175 gives (175-100)/(250-100) = 0.5. Reaching the second-to-last
    /// MaxExp (250 here) returns 1 straight away, so the final band always shows as full.
    /// </summary>
    public static float GetExpProgress()
    {
        int startexp = 0;
        float progressbar = 0;
        for (int i = 0; i < lis_ExpTemplate.Count; i++)
        {
            if (PlayerExp >= lis_ExpTemplate[i].MaxExp)
            {
                startexp = lis_ExpTemplate[i].MaxExp;
                if (i == lis_ExpTemplate.Count - 2)
                {
                    progressbar = 1;
                    return 1f;
                }
            }
            else
            {
                progressbar = (PlayerExp - startexp * 1f) / (lis_ExpTemplate[i].MaxExp - startexp * 1f);
                break;
            }
        }
        return progressbar;
    }
    /// <summary>
    /// Returns null when no key is saved or when ExpTemplate.Tem finds no template for it.
    /// </summary>
    public static ExpTemplate GetUpLevelExpTemp()
    {
        if (PlayerPrefs.HasKey("level_up_temp"))
        {
            ExpTemplate template = ExpTemplate.Tem(PlayerPrefs.GetString("level_up_temp", ""));
            if (template != null)
            {
                return template;
            }
        }
        return null;
    }
    /// <summary>
    /// An empty key deletes the saved entry instead of storing an empty string.
    /// </summary>
    public static void SetUpLevelExpTemp(string key = "")
    {
        if (key == "")
        {
            PlayerPrefs.DeleteKey("level_up_temp");
        }
        else
        {
            PlayerPrefs.SetString("level_up_temp", key);
        }
    }
    /// <summary>
    /// str_data holds comma-separated type,value pairs. Type "1" sets the lock level, "2" the award
    /// level and "4" the gold level, and the first two are also reported to analytics. So "1,3,4,5"
    /// stores LockLevel 3 and GoldLevel 5. Values must parse as integers, or int.Parse throws.
    /// </summary>
    public static void UnclockObjectives(string icon,string str_data)
    {
        string[] strs = str_data.Split(',');
        if (strs.Length >= 2)
        {
            for (int i = 0; i < strs.Length; i += 2)
            {
                switch (strs[i])
                {
                    case "1":
                        int lockLevel = int.Parse(strs[i + 1]);
                        PlayerPrefs.SetInt("UnClock-LockLevel", lockLevel);
                        AnalyticsManager.Send("UnlockLock", new Dictionary<string, object>() { { "locklevel", lockLevel } }, false);
                        break;
                    case "2":
                        int awardLevel = int.Parse(strs[i + 1]);
                        PlayerPrefs.SetInt("UnClock-AwardLevel", awardLevel);
                        AnalyticsManager.Send("UnlockAward", new Dictionary<string, object>() { { "awardlevel", awardLevel } }, false);
                        break;
                    case "4":
                        int goldLevel = int.Parse(strs[i + 1]);
                        PlayerPrefs.SetInt("UnClock-GoldLevel", goldLevel);
                        break;
                    default: break;
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds the unlock levels from every template whose LastExp is at or below PlayerExp, in
    /// list order, so a later template overwrites an earlier one's value for the same type. It
    /// sends no analytics events.
    /// </summary>
    public static void UpdateUnclock()
    {
        List<ExpTemplate> list = ExpTemplate.Lis();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].LastExp <= PlayerExp)
            {
                if (list[i].UnclockGift != "")
                {
                    string[] strs = list[i].UnclockGift.Split(',');
                    if (strs.Length >= 2)
                    {
                        for (int k = 0; k < strs.Length; k += 2)
                        {
                            switch (strs[k])
                            {
                                case "1":
                                    int lockLevel = int.Parse(strs[k + 1]);
                                    PlayerPrefs.SetInt("UnClock-LockLevel", lockLevel);
                                    break;
                                case "2":
                                    int awardLevel = int.Parse(strs[k + 1]);
                                    PlayerPrefs.SetInt("UnClock-AwardLevel", awardLevel);
                                    break;
                                case "4":
                                    int goldLevel = int.Parse(strs[k + 1]);
                                    PlayerPrefs.SetInt("UnClock-GoldLevel", goldLevel);
                                    break;
                                default: break;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion


    #region 解锁条件

    /// <summary>
    /// 是否有后续获得新皮肤
    /// </summary>
    public static bool HaveNewUnlockSkin
    {
        get{
            // The flag is written as 1 by AddUnlockCondition whenever a skin unlocks.
            return PlayerPrefsManager.GetInt("HaveNewUnlockSkin",0) == 1;
        }
        private set { }
    }
    /// <summary>
    /// 增加当前皮肤的解锁条件
    /// </summary>
    public static void AddUnlockCondition(UnlockCondition type, int count = 1)
    {
        // Counters are keyed by condition name plus the equipped weapon, which defaults to "98k",
        // so progress is tracked per weapon.
        string weaponUseData = GoodsManager.GetUseGoods(GoodsType.Weapon, "98k");
        GoodsManager.AddGoods(GoodsType.UnlockCondition, type.ToString() + "_" + weaponUseData, count);

        // 是否解锁
        List<SkinTemplate> list = SkinTemplate.Lis();
        // Only skins not yet owned are checked. The text before the first "_" in the skin key
        // names the weapon whose counter is compared. UnclockType 1 uses BulletKill and 5 uses
        // PassChapter; other types are never unlocked here. For example, a type 5 skin "98k_1"
        // with Condition 3 unlocks on the third PassChapter recorded while "98k" is equipped.
        for (int i = 0; i < list.Count; i++)
        {
            if (!GoodsManager.IsHaveGoods(GoodsType.WeaponSkin, list[i].key))
            {
                string weaponData = list[i].key.Split('_')[0];
                if (list[i].UnclockType == 1)
                {
                    if (GoodsManager.GetCount(GoodsType.UnlockCondition, UnlockCondition.BulletKill.ToString() + "_" + weaponData) >= list[i].Condition)
                    {
                        // The string third argument selects the single-copy AddGoods overload,
                        // which sets ownership and reports "unlock" as the source.
                        GoodsManager.AddGoods(GoodsType.WeaponSkin, list[i].key, "unlock");
                        PlayerPrefsManager.SetInt("HaveNewUnlockSkin", 1);
                    }
                }
                else if (list[i].UnclockType == 5)
                {
                    if (GoodsManager.GetCount(GoodsType.UnlockCondition, UnlockCondition.PassChapter.ToString() + "_" + weaponData) >= list[i].Condition)
                    {
                        GoodsManager.AddGoods(GoodsType.WeaponSkin, list[i].key, "unlock");
                        PlayerPrefsManager.SetInt("HaveNewUnlockSkin", 1);
                    }
                }
            }
        }
    }
    #endregion


    #region 当前游戏关卡

    public static int LevelIndex
    {
        get{
            return PlayerPrefsManager.GetInt("GA-LevelIndex", 1);
        }
        private set { }
    }
    /// <summary>
    /// Reads the value with default 1, adds one and saves at once, so the first call on a fresh
    /// install stores 2.
    /// </summary>
    public static void AddLevelIndex()
    {
        int index = PlayerPrefsManager.GetInt("GA-LevelIndex", 1);
        index++;
        PlayerPrefsManager.SetInt("GA-LevelIndex", index);
        PlayerPrefsManager.Save();
    }

    public static int ChapterIndex
    {
        get{
            return PlayerPrefsManager.GetInt("GA-ChapterIndex", 1);
        }
        private set { }
    }
    public static void AddChapterIndex()
    {
        int index = PlayerPrefsManager.GetInt("GA-ChapterIndex", 1);
        index++;
        PlayerPrefsManager.SetInt("GA-ChapterIndex", index);
        PlayerPrefsManager.Save();
        // Each chapter advance also counts one PassChapter toward skin unlocks for the equipped
        // weapon.
        AddUnlockCondition(UnlockCondition.PassChapter);
    }
    #endregion


    public class UnclockData
    {
        public int UnclockType = -1;
        public string UnclockKey = "";
        public string UnclockIcon = "";
        public UnclockData(int type, string icon, string key)
        {
            UnclockType = type;
            UnclockIcon = icon;
            UnclockKey = key;
        }
    }
}
