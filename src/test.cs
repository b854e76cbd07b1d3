/*
 * Editor context-menu action that replaces marked plank props under the first child with copies of
 * a wooden box prefab, keeping their transform, impulse limit and mass.
 */
using UnityEngine;

public class test : LoadDataTool
{
    public GameObject prop_woodenbox;

    [ContextMenu("替换")]
    public void ChangeModel()
    {
        // Matches are collected first, because destroying children while looping over container would
        // shift the indices.
        Transform container = transform.GetChild(0);
        int count = container.childCount;
        Transform item;
        PropPlank plank;
        //1.将要修改的道具加入List
        System.Collections.Generic.List<PropPlank> lis = new System.Collections.Generic.List<PropPlank>();
        for (int i = 0; i < count; i++)
        {
            item = container.GetChild(i);
            plank = item.GetComponent<PropPlank>();
            // A child qualifies only if it has a PropPlank and is named exactly "---".
            if (plank != null && item.name.Equals("---"))
            {
                lis.Add(plank);
            }
        }
        //2.替换
        for (int j = 0; j < lis.Count;)
        {
            GameObject box = Instantiate(prop_woodenbox, transform.GetChild(0));
            box.transform.localPosition = lis[j].transform.localPosition;
            box.transform.localScale = lis[j].transform.localScale;
            box.transform.localEulerAngles = lis[j].transform.localEulerAngles;

            PropPlank modifyPlank = box.GetComponent<PropPlank>();
            // Physics values are copied only when the prefab copy itself carries a PropPlank.
            if (modifyPlank != null)
            {
                modifyPlank.f_ImpulseMax = lis[j].f_ImpulseMax;
                modifyPlank.sRigidbody.mass = lis[j].sRigidbody.mass;
            }
            DestroyImmediate(lis[j].gameObject);
            // j stays 0: removing each handled entry shifts the next one in, and the loop ends
            // once the list is empty.
            lis.RemoveAt(j);
        }
    }
}
