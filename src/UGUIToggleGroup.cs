/*
 * Rebuilds a row of toggles from a caller-supplied factory, selects one by index and reports the
 * selected index. Each toggle is named by its index, which the change handler parses back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// UGUIToggleGroup 封装了Toggle的创建与切换逻辑
/// </summary>
public class UGUIToggleGroup : MonoBehaviour
{
    public List<Toggle> lis_Item = new List<Toggle>();
    /// <summary>
    /// Factory that receives an index and returns an object carrying a Toggle.
    /// </summary>
    public Func<int, GameObject> mFun_InstantiateItem;

    public int i_ToggleCount;
    public ToggleGroup sToggleGroup;

    public ED_Void_I ED_OnChangeToggle;

    void Awake()
    {

    }
    /// <summary>
    /// 设置Toggle数量 委托要实例化的方法
    /// </summary>
    /// <param name="count"></param>
    /// <param name="num"></param>
    /// <param name="fun"></param>
    public void SetToggleCount(int count, int num = 0, Func<int, GameObject> fun = null)
    {
        i_ToggleCount = count;
        this.mFun_InstantiateItem = fun;
        InstantiateItem();
        ActiveToggle(num);
    }

    public void ActiveToggle(int num)
    {
        // A num outside the list leaves every toggle off.
        sToggleGroup.SetAllTogglesOff();
        for (int i = 0; i < lis_Item.Count; i++)
        {
            if (num == i)
            {
                lis_Item[num].isOn = true;
            }
        }
    }

    /// <summary>
    /// 实例化所有Toggle 并添加监听
    /// </summary>
    void InstantiateItem()
    {
        // Without a factory, the existing toggles are kept and the new count goes unused.
        if (mFun_InstantiateItem == null)
        {
            return;
        }
        for (int i = 0; i < lis_Item.Count; i++)
        {
            Destroy(lis_Item[i].gameObject);
        }
        lis_Item.Clear();
        for (int i = 0; i < i_ToggleCount; i++)
        {
            GameObject item = this.mFun_InstantiateItem(i);
            Toggle toggle = item.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnToggleChange);
            item.name = i.ToString();
            item.transform.parent = transform;
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            lis_Item.Add(toggle);
        }
    }

    void OnToggleChange(bool isOn)
    {
        // Switch-off events are ignored, and the handler reports the index of each toggle that is
        // on, so a toggle named "2" gives 2.
        if (isOn)
        {
            // Only toggles registered with sToggleGroup appear here, and InstantiateItem does not
            // register them, so the factory's toggles must already belong to it.
            foreach (Toggle child in sToggleGroup.ActiveToggles())
            {
                if (child.isOn)
                {
                    ED_OnChangeToggle?.Invoke(int.Parse(child.name));
                }
            }
        }
    }
}
