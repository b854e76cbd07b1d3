/*
 * Sends analytics events through GameApplication.UnityAnalyticsCustom under the name prefix plus
 * "_" plus events. When isOnce is set, a PlayerPrefs flag named prefix plus "-" plus events
 * records that the event was sent, and later calls with that pair send nothing. The two-string
 * overload defaults isOnce to true, unlike the others.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    #region Unity Analytics
    /// <summary> 我先用自己的做紀錄檔 沒上網利然會正常執行代表有寫法錯誤或檔名重複 </summary>
    private static void UnityAnalyticsCustom(string eventName, Dictionary<string, object> parameters)
    {
        GameApplication.Instance.UnityAnalyticsCustom(eventName, parameters);
    }
    #endregion

    #region 送紀錄模板
    public static void Send(string prefix, Dictionary<string, object> parameters, bool isOnce = false)
    {
        // An empty events part still adds the underscore, so Send("rewardedVideo", data) sends
        // "rewardedVideo_".
        Send(prefix, "", parameters, isOnce);
    }

    /// <summary>
    /// 送地點資訊&有無做過
    /// </summary>
    public static void Send(string prefix, string events, Dictionary<string, object> parameters, bool isOnce = false)
    {
        if (isOnce == true)
        {
            if (PlayerPrefs.GetInt(prefix + "-" + events, 0) == 0)
            {
                PlayerPrefs.SetInt(prefix + "-" + events, 1);
                UnityAnalyticsCustom(prefix + "_" + events, parameters);
            }
        }
        else
        {
            UnityAnalyticsCustom(prefix + "_" + events, parameters);
        }
    }

    /// <summary>
    /// 送地點資訊&有無做過
    /// </summary>
    public static void Send(string prefix, string events, bool isOnce = true)
    {
        Send(prefix, events, null, isOnce);
    }
    #endregion
}
