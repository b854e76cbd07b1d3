/*
 * Shows one currency's balance in a text label, counting to each new value over 0.3 seconds. Start
 * subscribes to the currency's balance-changed event and shows the current count at once;
 * OnDestroy kills its tweens and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CurrencyGold : MonoBehaviour
{

    public static CurrencyGold Instance;

    public Image sp_Icon;
    public Text tx_Currency;
    public CurrencyType en_CurrencyType;

    private int i_GoldCount;
    CurrencyManager.CurrencyData c_CurrencyData;
    void Start()
    {
        Instance = this;
        c_CurrencyData = Singleton<CurrencyManager>.Instance.GetCurrency(en_CurrencyType);
        c_CurrencyData.ED_OnBalanceChanged += OnBalanceChanged;
        OnBalanceChanged(c_CurrencyData.i_Count);

    }

    void OnBalanceChanged(int count)
    {

        // The count runs from the last shown value, so a change from 50 to 80 shows 50 rising to
        // 80. i_GoldCount starts at 0, so the first display counts up from zero.
        int i_start = i_GoldCount;
        DOTween.To(() => i_start, (value) =>
        {
            tx_Currency.text =value + "";
            i_GoldCount = value;
        }, count, 0.3f
        ).SetId(this);


    }

    void OnDestroy()
    {
        DOTween.Kill(this);
        c_CurrencyData.ED_OnBalanceChanged -= OnBalanceChanged;
    }

}
