using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "Game Config/Game Setting")]
public class GameSetting : ScriptableObject
{
    static GameSetting _Instance;

    /// <summary>
    /// 相机
    /// </summary>
    [Header("镜头")]
    public float CamareMaxAngle_X = 7;
    /// <summary>
    /// Camera angle limits and offsets; these are read elsewhere.
    /// </summary>
    public float CamareMaxAngle_Y = 7;
    public float Camare_X_Offect = -5;
    public float Camare_Y_Offect;
    public float CamareSmoothFactor = 3;


    /// <summary>
    /// 爆头伤害倍数
    /// </summary>
    [Header("爆头伤害倍数")]
    public float f_shot_heard = 1.1f;

    /// <summary>
    /// 离线收益时间范围
    /// </summary>
    [Header("离线收益时间范围")]
    public Vector2 v2_OfflineEarningsTime = new Vector2(300, 21600);


    /// <summary>
    /// 击杀金猪后获得金币
    /// </summary>
    [Header("击杀金猪后获得金币")]
    public int i_KillBonusPopupGold = 16;/// <summary>
                                         /// 击杀小人后获得金币
                                         /// </summary>
    [Header("击杀小人后获得金币")]
    public int i_KillCharacterPopupGold = 5;

    /// <summary>
    /// 击中后等待时间
    /// </summary>
    [Header("击中后等待时间")]
    public float f_HitCameraWaitTime = 2;
    /// <summary>
    /// 击中后等待时间
    /// </summary>
    [Header("击中后等待时间")]
    public float f_NoHitCameraWaitTime = 0.6f;

    /// <summary>
    /// 镜头跟随结束后等待时间
    /// </summary>
    [Header("镜头跟随结束后等待时间")]
    public float f_FollowCameraWaitTime = 2;

    /// <summary>
    /// 击中延时
    /// </summary>
    [Header("击中延时")]
    public float f_HitDelayed = 4f / 1000;

    /// <summary>
    /// 刷新帧率
    /// </summary>
    [Header("刷新帧率")]
    public float f_FixedDeltaTime = 0.02f;

    /// <summary>
    /// 普通攻击时候的慢放
    /// </summary>
    [Header("普通攻击时候的慢放")]
    public float f_BulletTimeScale = 0.2f;

    /// <summary>
    /// 普通攻击时候的慢放
    /// </summary>
    [Header("普通攻击时候的慢放")]
    public float f_FollowTimeScale = 0.2f;

    /// <summary>
    /// 跟随子弹击中时候的慢放
    /// </summary>
    [Header("跟随子弹击中时候的慢放")]
    public float f_BulletFollowTimeScale =0.03f;

    /// <summary>
    /// 射击时镜头抖动幅度
    /// </summary>
    [Header("射击时镜头抖动幅度")]
    public float f_VibrationAmplitude = 0.5f;

    /// <summary>
    /// 奖励关卡背景
    /// </summary>
    [Header("奖励关卡背景")]
    public GameObject BounsPlatformBg;

    /// <summary>
    /// 最大章节数
    /// </summary>
    public int i_MaxChapterCount = 20;

    /// <summary>
    /// 更新地图风格间隔
    /// </summary>
    [Header("更新地图风格间隔")]
    public int i_SceneStyleChangeInterval = 10;

    /// <summary>
    /// 场景风格
    /// </summary>
    [Header("场景风格")]
    public List<SceneStyle> lis_SceneStyle = new List<SceneStyle>();

    /// <summary>
    /// One map style: its name (used for the home-screen icon sprite), platform prefabs and
    /// bonus-level background.
    /// </summary>
    [Serializable]
    public class SceneStyle
    {
        /// <summary>
        /// 场景名
        /// </summary>
        public string SceneStyleName = "";
        /// <summary>
        /// 生成的场景
        /// </summary>
        public List<GameObject> lis_PlatformData = new List<GameObject>();
        /// <summary>
        /// 奖励关的单独背景
        /// </summary>
        public GameObject BounsPlatform;

    }

    /// <summary>
    /// Lazily loaded from a Resources asset named "GameSetting"; stays null if that asset is
    /// absent.
    /// </summary>
    public static GameSetting Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = Resources.Load<GameSetting>("GameSetting");
            }
            return _Instance;
        }
    }
}
