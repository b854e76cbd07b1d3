/*
 * Shows interstitial and rewarded ads through GameApplication and reports each attempt to
 * AnalyticsManager. Interstitials are skipped for VIP players and while a remote-set gap has not
 * passed since the last shown ad, which is either an interstitial or a fully watched rewarded
 * video. A rewarded video passes the watched flag to the caller's callback. When no video is
 * ready, the failure is reported and a tip is shown once per run of failures with the same key.
 * Per-key cooldown end times are kept in PlayerPrefs: SetRewardVideoCD writes them and
 * IsRewardVideoCD reads them, and PlayIncentivizedAd itself never checks them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 廣告控制 </summary>
public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Prefix joined with the caller's ads key to form one PlayerPrefs entry per key.
    /// </summary>
    private const string REWARD_VIDEO_COOLDOWN_KEY_PREFIX = "RewardVideoCD_";
    /// <summary> 上次影片播放時間 </summary>
    private System.DateTime s_last_show_ads_time = System.DateTime.Now;

    /// <summary> 獎勵影片cd </summary>
    private int rewardVideoCD_Time = 30;

    /// <summary>
    /// Holds the ads key of the most recent not-ready failure, so the same failure is not reported
    /// twice in a row.
    /// </summary>
    private string lastFailType = "";

    /// <summary> 插頁廣告 </summary>
    public void PlayInterstitialAd(Dictionary<string, object> parameters)
    {
        // The gap comes from remote settings, with 30 as the fallback passed in. With a 30-second
        // gap, a call 12 seconds after the last shown ad returns at once.
        if ((System.DateTime.Now - s_last_show_ads_time).TotalSeconds < RemoteSettings.GetInt("show_interstitial_ads_time", 30))
        {
            return;
        }

        if (GameArchives.IsVip())
        {
            return;
        }

        if (GameApplication.Instance.IsInterstitialAdAvailable())
        {
            // The timestamp is set before the ad is shown, so the next gap starts counting from
            // this call.
            s_last_show_ads_time = System.DateTime.Now;
            GameApplication.Instance.ShowInterstitialAd();

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("chapter", GameArchives.ChapterIndex);
            data.Add("type", "finish");
            data.Add("action", "start");

            // Caller entries are merged in with Dictionary.Add, so a caller key named chapter,
            // type or action throws here.
            if (parameters != null && parameters.Count > 0)
            {
                foreach (var item in parameters)
                {
                    data.Add(item.Key, item.Value);
                }           
            }
            AnalyticsManager.Send("ads","interstitial",data);
        }
        else
        {
            // Nothing is shown and the timestamp is unchanged, so the next call tries again
            // straight away.
            AnalyticsManager.Send("ads", "interstitialFail", new Dictionary<string,object>(){
                {"network",Application.internetReachability}
            });
        }
    }

    /// <summary> 播放獎勵廣告 </summary>
    public void PlayIncentivizedAd(string adsKey, System.Action<bool> completed, Dictionary<string, object> parameters = null, bool isCD = false)
    {
        if (GameApplication.Instance.IsIncentivizedAdAvailable())
        {
            // A shown video ends a row of not-ready failures.
            lastFailType = "";
            GameApplication.Instance.ShowIncentivizedAd
              (
                (watched) =>
                {
                    if (watched)
                    {
                        // The shared timestamp also holds back interstitials after a rewarded
                        // video, but only when it was watched.
                        s_last_show_ads_time = System.DateTime.Now;
                        //啟動獎勵影片CD換算成秒
                        if (isCD)
                        {
                            SetRewardVideoCD(adsKey);
                        }
                        // The caller's own dictionary is filled in and sent, so passing one that
                        // already holds adsKey or action makes Add throw.
                        if (parameters == null)
                        {
                            parameters = new Dictionary<string, object>();
                        }
                        parameters.Add("adsKey", adsKey);
                        parameters.Add("action", "finish");
                        AnalyticsManager.Send("rewardedVideo", parameters);
                    }
                    else
                    {
                        //當廣告失敗時
                        AnalyticsManager.Send("rewardedVideoFail", new Dictionary<string, object>(){
                              {"action","fail"},
                              {"reason","cancel"},
                         });
                    }
                    // The callback runs after the analytics event in both outcomes, but it is
                    // never called on the not-ready path below.
                    completed(watched);
                }
              );
        }
        else
        {
            // Example: two not-ready failures in a row for key "revive" report and show the tip
            // only once. A failure with another key, or any ad that is shown, makes the next
            // "revive" failure report again.
            if (this.lastFailType == adsKey)
            {
                return;
            }
            lastFailType = adsKey;
            AnalyticsManager.Send("rewardedVideoFail", new Dictionary<string, object>(){
              {"action","fail"},
              {"reason","notready"},
              {"network",Application.internetReachability.ToString()}
            });
            PopupTipsPanel.PopupTips(StringTemplate.Tem("@adsunload").text);
        }
    }
    //設定獎勵影片cd
    public void SetRewardVideoCD(string key)
    {
        var cdEndTime = System.DateTime.Now;
        // Remote-set cooldown, default 30 seconds, stored as local DateTime text in the invariant
        // culture for IsRewardVideoCD to read.
        cdEndTime = cdEndTime.AddSeconds(RemoteSettings.GetInt("show_rewardVideoCD", rewardVideoCD_Time));
        PlayerPrefs.SetString(REWARD_VIDEO_COOLDOWN_KEY_PREFIX + key, cdEndTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
    //取得key的Cd時間
    public System.DateTime GetRewardVideoCDEndTime(string key)
    {
        var cdKey = REWARD_VIDEO_COOLDOWN_KEY_PREFIX + key;
        // Parsed with the invariant culture it was written in. A missing key reads back as
        // MinValue, so it counts as no cooldown.
        return System.DateTime.Parse(PlayerPrefs.GetString(cdKey, System.DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.CultureInfo.InvariantCulture);
    }
    //是否在cd中
    public bool IsRewardVideoCD(string key)
    {
        // The stored end time is compared with the current local time. A key that was never set
        // reads as MinValue and so is not in cooldown.
        var time = GetRewardVideoCDEndTime(key);
        if (time > System.DateTime.Now)
        {
            return true;
        }
        return false;
    }
}
