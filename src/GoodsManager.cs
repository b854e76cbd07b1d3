/*
 * Keeps item counts, the equipped item per type and sign markers in PlayerPrefsManager under keys
 * built from a prefix, the GoodsType name and the item key, such as "Count-Weapon-98k". Owning an
 * item means its count is at least 1. Every count change is followed by DoCallback on that same
 * key string, which runs any delegates registered through AddCallback, so listeners can watch a
 * single item.
 */
using JaldeRix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodsManager
{
    #region 道具的数量
    private static readonly string Count = "Count-";
    private static readonly string Useing = "Use-";
    private static readonly string Expend = "Expend-";
    private static readonly string Sign = "Sign-";
    public static bool IsHaveGoods(GoodsType goodsType, string key)
    {
        int count = PlayerPrefsManager.GetInt(Count + goodsType.ToString() + "-" + key, 0);
        if (count >= 1)
        {
            return true;
        }
        return false;
    }
    public static int GetCount(GoodsType goodsType, string key)
    {
        return PlayerPrefsManager.GetInt(Count + goodsType.ToString() + "-" + key, 0);
    }
    public static string GetUseGoods(GoodsType goodsType, string defaultKey)
    {
        return PlayerPrefsManager.GetString(Useing + goodsType.ToString(), defaultKey);
    }
    /// <summary>
    /// Grants one copy by setting the count to 1, only when the item is not already owned. An owned
    /// item returns early with no save, callback or analytics event.
    /// </summary>
    public static void AddGoods(GoodsType goodsType, string key, string from = "null")
    {
        if (IsHaveGoods(goodsType, key)) return;
        string event_key = Count + goodsType.ToString() + "-" + key;

        PlayerPrefsManager.SetInt(event_key, 1);
        PlayerPrefsManager.Save();

        DoCallback(event_key);
        AnalyticsManager.Send(Count + goodsType.ToString(), new Dictionary<string, object>()
        {
            {"key",key},
            {"from",from},
            {"count",1}
        }, false);
    }
    /// <summary>
    /// Adds to the stored count whatever its current value, and returns the new total: a count of 2
    /// plus 3 gives 5. A negative add lowers it. This overload sends no analytics event.
    /// </summary>
    public static int AddGoods(GoodsType goodsType, string key, int add, string from = "null")
    {
        string event_key = Count + goodsType.ToString() + "-" + key;
        int count = PlayerPrefsManager.GetInt(event_key, 0);
        count += add;

        PlayerPrefsManager.SetInt(event_key, count);
        PlayerPrefsManager.Save();

        DoCallback(event_key);
        return count;
    }
    /// <summary>
    /// Does nothing unless at least times copies are held. The analytics event reports the count
    /// left after spending, not the amount spent.
    /// </summary>
    public static void ExpendGoods(GoodsType goodsType, string key, int times = 1, string from = "null")
    {
        if (GetCount(goodsType, key) >= times)
        {
            string event_key = Count + goodsType.ToString() + "-" + key;
            int count = PlayerPrefsManager.GetInt(event_key, 0);
            count -= times;

            PlayerPrefsManager.SetInt(event_key, count);
            PlayerPrefsManager.Save();
            DoCallback(event_key);

            AnalyticsManager.Send(Expend + goodsType.ToString(), new Dictionary<string, object>()
            {
                {"key",key},
                {"from",from},
                {"count",count}
            }, false);
        }
    }

    /// <summary>
    /// 使用这个道具
    /// </summary>
    public static bool UseGoods(GoodsType goodsType, string key)
    {
        // Only one item per type is equipped, stored under "Use-" plus the type name. Equipping
        // fires no count callback.
        if (IsHaveGoods(goodsType, key)|| GameArchives.IsTestFlightPackage())
        {
            PlayerPrefsManager.SetString(Useing + goodsType.ToString(), key);
            return true;
        }
        return false;
    }


    #endregion

    #region 标记游戏道具

    /// <summary>
    /// 标记道具，用于在特定条件下选择展示
    /// </summary>
    public static void SignGoods(GoodsType goodsType, SignActionType action, string key)
    {
        // Keeps one marker per type and action pair, so a new call replaces the previous key.
        PlayerPrefsManager.SetString(Sign + goodsType.ToString() + "-" + action.ToString(), key);
    }
    /// <summary>
    /// 标记道具，用于在特定条件下选择展示
    /// </summary>
    public static void SignGoods(GoodsType goodsType, SignActionType action, int key)
    {
        PlayerPrefsManager.SetInt(Sign + goodsType.ToString() + "-" + action.ToString(), key);
    }
    public static string GetSignGoods(GoodsType goodsType, SignActionType action, string defaultKey)
    {
        return PlayerPrefsManager.GetString(Sign + goodsType.ToString() + "-" + action.ToString(),defaultKey);
    }
    public static int GetSignGoods(GoodsType goodsType, SignActionType action, int defaultKey = 0)
    {
        return PlayerPrefsManager.GetInt(Sign + goodsType.ToString() + "-" + action.ToString(), defaultKey);
    }
    #endregion

    #region 编写事件

    /// <summary>
    /// 事件定义
    /// </summary>
    static Dictionary<string, ED_Void> dic_OnValueChangeCallback = new Dictionary<string, ED_Void>();
    public static void AddCallback(GoodsType goodsType, string key, ED_Void @delegate)
    {
        // Builds the same key string as the count methods, so the delegate fires when that item's
        // count changes.
        AddCallback(Count + goodsType.ToString() + "-" + key, @delegate);
    }
    public static void AddCallback(string event_key, ED_Void @delegate)
    {
        if (dic_OnValueChangeCallback.ContainsKey(event_key))
        {
            dic_OnValueChangeCallback[event_key] += @delegate;
        }
        else
        {
            // The entry is added as null and then combined, because combining null with a delegate
            // yields that delegate.
            dic_OnValueChangeCallback.Add(event_key, null);
            dic_OnValueChangeCallback[event_key] += @delegate;
        }
    }
    public static void RemoveCallback(GoodsType goodsType, string key, ED_Void @delegate)
    {
        RemoveCallback(Count + goodsType.ToString() + "-" + key, @delegate);
    }
    public static void RemoveCallback(string event_key, ED_Void @delegate)
    {
        if (dic_OnValueChangeCallback.ContainsKey(event_key))
        {
            dic_OnValueChangeCallback[event_key] -= @delegate;
            // Once the last delegate is removed the value becomes null, and the entry is deleted
            // so no empty key stays behind.
            if (dic_OnValueChangeCallback[event_key] == null)
            {
                dic_OnValueChangeCallback.Remove(event_key);
            }
        }
    }
    /// <summary>
    /// An exception from a listener is caught and logged rather than passed to the caller.
    /// Delegates later in the same invocation list do not run after one throws.
    /// </summary>
    public static void DoCallback(string event_key)
    {
        try
        {
            if (dic_OnValueChangeCallback.ContainsKey(event_key))
            {
                if (dic_OnValueChangeCallback[event_key] != null)
                {
                    dic_OnValueChangeCallback[event_key]();
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("回调异常 " + e);
        }
    }
    public static void CleanAllEvent()
    {
        // Drops every registered listener for every key.
        dic_OnValueChangeCallback.Clear();
    }
    #endregion
}
