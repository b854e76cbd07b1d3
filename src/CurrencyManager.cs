/*
 * Keeps one balance record per currency type. Each record is created on first request and loaded
 * through PlayerPrefsManager from "Currency_" plus the type name. Add and Use change the count,
 * save it at once and raise the record's balance-changed delegate with the new total. Only Use
 * sends an analytics event. Use does not compare the amount against the balance, so any check
 * belongs to the caller.
 */
using System.Collections.Generic;

/// <summary> 貨幣管理模組 </summary>
public class CurrencyManager : Singleton<CurrencyManager>
{
    public class CurrencyData
    {
        public CurrencyType en_CurrencyType;
        /// <summary>
        /// Invoked with the new total after each Add or Use, once the value is saved. It is skipped
        /// when no handler is attached.
        /// </summary>
        public ED_Void_I ED_OnBalanceChanged;

        /// <summary>
        /// In-memory balance. It is read from storage only when the record is built, so later
        /// writes to that key by other code are not picked up.
        /// </summary>
        public int i_Count;
        public CurrencyData(CurrencyType type)
        {
            this.en_CurrencyType = type;
            this.i_Count = PlayerPrefsManager.GetInt("Currency_" + this.en_CurrencyType.ToString(), 0);
        }

        public void Add(int count, string from)
        {
            this.i_Count += count;
            PlayerPrefsManager.SetInt("Currency_" + this.en_CurrencyType.ToString(), this.i_Count);
            this.ED_OnBalanceChanged?.Invoke(this.i_Count);
        }

        public void Use(int count, string from)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("count", count);
            data.Add("map_name", this.en_CurrencyType.ToString());
            data.Add("from", from);
            // The event is sent before the subtraction and names the currency under map_name.
            AnalyticsManager.Send("currency", "Use", data);
            this.i_Count -= count;
            PlayerPrefsManager.SetInt("Currency_" + this.en_CurrencyType.ToString(), this.i_Count);
            this.ED_OnBalanceChanged?.Invoke(this.i_Count);
        }
    }

    private Dictionary<CurrencyType, CurrencyData> dic_CurrencyData = new Dictionary<CurrencyType, CurrencyData>();
    // 貨幣的數量
    // 消耗
    // 增加
    // 可保存

    public CurrencyData GetCurrency(CurrencyType currencyType)
    {
        // Records are built on first lookup and cached, so every caller of a type shares the same
        // instance and its delegate.
        if (!dic_CurrencyData.ContainsKey(currencyType))
        {
            dic_CurrencyData.Add(currencyType, new CurrencyData(currencyType));
        }
        return dic_CurrencyData[currencyType];
    }

    public void Add(CurrencyType currencyType, int count, string from)
    {
        GetCurrency(currencyType).Add(count, from);
    }

    public void Use(CurrencyType currencyType, int count, string from)
    {
        GetCurrency(currencyType).Use(count, from);
    }
} // class CurrencyManager
