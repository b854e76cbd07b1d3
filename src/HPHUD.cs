using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HP bar over a character: a filled image showing hp as a share of the max last given.
/// </summary>
public class HPHUD : UGUIHUD
{
    public Image img_Hp;
    private float f_MaxHp = 1f;

    public void UpdateHp(float hp, float max)
    {
        f_MaxHp = max;
        UpdateHp(hp);
    }

    public void UpdateHp(float hp)
    {
        if (img_Hp != null)
        {
            img_Hp.fillAmount = f_MaxHp > 0f ? Mathf.Clamp01(hp / f_MaxHp) : 0f;
        }
    }
}
