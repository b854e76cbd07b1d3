/*
 * Shows an integer value as a row of icons cloned from go_Model under this object; the first Value
 * icons are active and the rest are hidden. Update polls Value and MaxValue and rebuilds when
 * either changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGUIItemSlider : MonoBehaviour
{
    List<Image> lis_FillRect = new List<Image>();
    public Image FillRect;
    int now_value = 1;

    public int Value = 1;
    public int MaxValue = 1;
    public float TweenSpeed = 3f;
    public GameObject go_Model;

    void Start()
    {
        now_value = Value;
        UpdateMaxValue(MaxValue);
    }

    public void UpdateMaxValue(int max)
    {
        MaxValue = max;
        if (MaxValue <= lis_FillRect.Count)
        {
            for (int i = 0; i < lis_FillRect.Count; i++)
            {
                lis_FillRect[i].gameObject.SetActive(MaxValue < i);
            }
        }
        else
        {
            for (int i = 0; i < MaxValue; i++)
            {
                if (lis_FillRect.Count < i + 1)
                {
                    // Clones are only ever added, never removed; each clone's sp_icon image
                    // becomes one slot.
                    GameObject go = Instantiate(go_Model, transform);
                    go.SetActive(true);
                    Image fill = MTUtils.FindComponent<Image>(go,"sp_icon");
                    lis_FillRect.Add(fill);
                }
            }
        }
        UpdateValue(Value);
    }

    private void UpdateValue(int value)
    {
        // Values above MaxValue are clamped, and a value of 0 or less hides every icon. For
        // example, Max 5 with Value 3 shows icons 0 to 2.
        if (value > MaxValue)
        {
            value = MaxValue;
        }
        Value = value;
        now_value = value;
        for (int i = 0; i < lis_FillRect.Count; i++)
        {
            if (Value <= i)
            {
                lis_FillRect[i].gameObject.SetActive(false);
            }
            else
            {
                // Ends up as the last active icon, which is icon 2 in that example.
                FillRect = lis_FillRect[i];
                lis_FillRect[i].gameObject.SetActive(Value > i);
            }
        }
    }

    void Update()
    {
        if (Value != now_value)
        {
            UpdateValue(Value);
        }
        if (lis_FillRect.Count != MaxValue)
        {
            UpdateMaxValue(MaxValue);
        }
    }
}
