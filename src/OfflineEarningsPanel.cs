/*
 * Shows gold earned while the game was closed and lets the player claim it. CloseGame stores an
 * exit time under the "OfflineEarnings" key if none is stored yet. On the next launch, OpenGame
 * reads that time back and checks it against GameSetting's minimum and maximum. If it qualifies,
 * OpenGame opens a single panel after a short delay and hands it the clamped time. SuperOnStart
 * turns that time into a gold amount. Claiming directly, or doubled after a rewarded ad, plays a
 * gold-fly animation, deletes the key and closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OfflineEarningsPanel : EffectWidget
{
    /// <summary>
    /// The single open instance: OpenGame creates a panel only while this is null, and every close
    /// path sets it back to null.
    /// </summary>
    public static OfflineEarningsPanel sOfflineEarningsPanel;
    public static DateTime time;

    public double OfflineTime;
    public Text tx_Earnings;
    public Button btn_OK, btn_double;
    int goldCount;

    protected override void SuperOnAwake()
    {
        btn_OK.onClick.AddListener(OnClickOk);
        btn_double.onClick.AddListener(OnClickDouble);
    }

    protected override void SuperOnStart()
    {
        // Time is divided by 60 and rounded up, then multiplied by 1.3 plus 0.2 per
        // OfflineEarnings attribute level. For example, 125 with level 2 gives ceil(2.08) = 3,
        // times 1.7, which is 5.1 and is truncated to 5 gold.
        goldCount = (int)(Math.Ceiling(OfflineTime / 60) * (1.3f + 0.2f * GoodsManager.GetCount(GoodsType.AttributeLevel, "OfflineEarnings")));
        tx_Earnings.text = LargeNumberController.ToText(LargeNumberController.ToScientificCountForFloat(goldCount));
    }

    /// <summary>
    /// 直接领取
    /// </summary>
    void OnClickOk()
    {
        SampleSound2D.PlayEffect("gold_get");
        // The gold is credited only when the fly animation raises ED_OnPlayEnd, not at the click.
        Singleton<PanelManager>.Instance.Create<GoldFlyPanel>("UI/Prefabs/GoldFlyPanel", GameObject.Find("UICanva/Canvas"), (panel) =>
        {
            panel.StartPoint = transform.position;
            panel.GoldCount = goldCount;
            panel.ED_OnPlayEnd += () =>
            {
                Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, goldCount, "OfflineEarnings");
            };
        });
        // Deleting the key stops the next OpenGame from offering this reward again, and it lets
        // CloseGame record a new exit time.
        PlayerPrefsManager.DeleteKey("OfflineEarnings");
        Singleton<PanelManager>.Instance.ClosePanel(sOfflineEarningsPanel, PanelManager.CloseType.FadeOutAndDestroy);
        sOfflineEarningsPanel = null;
    }

    /// <summary>
    /// 广告双倍
    /// </summary>
    void OnClickDouble()
    {
        Singleton<AdsManager>.Instance.PlayIncentivizedAd("OfflineX2", CallBackClickDouble, null, false);
    }

    void CallBackClickDouble(bool b)
    {
        // A successful ad pays double; a failed or skipped ad only shows a tip, and the panel
        // stays open so the player can still claim once.
        if (b)
        {
            SampleSound2D.PlayEffect("gold_get");
            Singleton<PanelManager>.Instance.Create<GoldFlyPanel>("UI/Prefabs/GoldFlyPanel", GameObject.Find("UICanva/Canvas"), (panel) =>
            {
                panel.StartPoint = transform.position;
                panel.GoldCount = goldCount * 2;
                panel.ED_OnPlayEnd += () =>
                {
                    Singleton<CurrencyManager>.Instance.Add(CurrencyType.Gold, goldCount * 2, "OfflineX2");
                };
            });
            PlayerPrefsManager.DeleteKey("OfflineEarnings");
            Singleton<PanelManager>.Instance.ClosePanel(sOfflineEarningsPanel, PanelManager.CloseType.FadeOutAndDestroy);
            sOfflineEarningsPanel = null;
        }
        else
        {
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsfail").text);
        }
    }

    /// <summary>
    /// 进入游戏后检测是否需要弹出
    /// </summary>
    public static void OpenGame()
    {
        if (PlayerPrefsManager.HasTimeKey("OfflineEarnings"))
        {
            double time = PlayerPrefsManager.GetActionTime("OfflineEarnings", 0);

            // Times below the minimum earn nothing. The key is deleted so that the next CloseGame
            // starts a fresh timestamp.
            if (time >= GameSetting.Instance.v2_OfflineEarningsTime.x)
            {
                if (time > GameSetting.Instance.v2_OfflineEarningsTime.y)
                    time = GameSetting.Instance.v2_OfflineEarningsTime.y;//放入奖励时效内

                // The screen mask covers the 1 second around the 0.7 second delay. The timer id
                // lets CloseGame cancel a pending open.
                Singleton<PanelManager>.Instance.ShowScreenMaskTime(1f);
                Singleton<TimerManager>.Instance.DoTime(0.7f, () =>
                {
                    if (sOfflineEarningsPanel == null)
                        sOfflineEarningsPanel = Singleton<PanelManager>.Instance.Create<OfflineEarningsPanel>("UI/Prefabs/OfflineEarningsPanel",
                            GameObject.Find("UICanva/Canvas_Top"), (panel) =>
                            {
                                // The closure captures the already clamped time, so the panel
                                // never sees more than the configured maximum.
                                panel.OfflineTime = time;
                            }, PanelManager.OpenType.FadeIn, 0.3f);
                }).SetId("OfflineEarningsPanel");
            }
            else
                PlayerPrefsManager.DeleteKey("OfflineEarnings");
        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public static void CloseGame()
    {
        // Cancels a delayed open still pending, so no panel is created after the game has closed.
        Singleton<TimerManager>.Instance.DoKill("OfflineEarningsPanel");
        if (sOfflineEarningsPanel)
        {
            Singleton<PanelManager>.Instance.ClosePanel(sOfflineEarningsPanel);
            sOfflineEarningsPanel = null;
        }

        // An existing timestamp is kept. If the player leaves again without claiming, time keeps
        // counting from the first unclaimed exit.
        if (!PlayerPrefsManager.HasTimeKey("OfflineEarnings"))
            PlayerPrefsManager.SetActionTime("OfflineEarnings"); //记录退出游戏时间
    }
}
