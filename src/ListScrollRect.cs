using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal list of one item per data index, laid out CellSize.x apart in the content. Target
/// index t puts the content at t * CellSize.x, which centres data index -t; so index 0 shows the
/// first item and more negative indexes show later ones. When the content comes to rest on an
/// item after SetTargetPos, AddTargetIndex or a snap, or on another item, ED_CenterItem reports it.
/// </summary>
public class ListScrollRect : ScrollRect
{
    public Vector2 CellSize = new Vector2(600f, 600f);
    public float f_CenterSpeed = 9f;
    /// <summary> (modelIndex, dataIndex) of an item just created, to fill its view. </summary>
    public ED_2Param<int, int> ED_UpdateItem;
    /// <summary> (modelIndex, dataIndex) of the item the list came to rest on. </summary>
    public ED_2Param<int, int> ED_CenterItem;

    private List<Transform> mLis_Item = new List<Transform>();
    private int mTargetIndex;
    private bool mCentering;
    private int mCenterData = -1;
    private bool mReport;
    private float mLastX;

    private RectTransform Container
    {
        get { return content != null ? content : transform as RectTransform; }
    }

    /// <summary>
    /// Creates count items through create(modelIndex, dataIndex), lays them out and places the
    /// content at target index start.
    /// </summary>
    public void ListViewTranCount(int count, Func<int, int, Transform> create, int start)
    {
        RectTransform container = Container;
        // The list places the content itself, so the scroll view must not pull it back.
        movementType = MovementType.Unrestricted;
        for (int i = 0; i < count; i++)
        {
            Transform item = create(i, i);
            item.SetParent(container, false);
            item.localPosition = new Vector3(CellSize.x * i, 0f, 0f);
            mLis_Item.Add(item);
            ED_UpdateItem?.Invoke(i, i);
        }
        mTargetIndex = ClampIndex(start);
        mCentering = false;
        mReport = false;
        mCenterData = -mTargetIndex;
        container.anchoredPosition = new Vector2(mTargetIndex * CellSize.x, container.anchoredPosition.y);
        mLastX = container.anchoredPosition.x;
    }

    /// <summary> Eases the content to target index (0 or below, see the class summary). </summary>
    public void SetTargetPos(int index)
    {
        mTargetIndex = ClampIndex(index);
        mCentering = true;
        mReport = true;
    }

    /// <summary> +1 moves one item towards the first, -1 one towards the last. </summary>
    public void AddTargetIndex(int add)
    {
        SetTargetPos(mTargetIndex + add);
    }

    /// <summary> The content position of the item nearest to pos, which becomes the target. </summary>
    public Vector2 GetAnchoredPositionByPos(Vector2 pos)
    {
        mTargetIndex = ClampIndex(Mathf.RoundToInt(pos.x / CellSize.x));
        mCentering = false;
        mReport = true;
        return new Vector2(mTargetIndex * CellSize.x, Container.anchoredPosition.y);
    }

    private int ClampIndex(int index)
    {
        return Mathf.Clamp(index, -Mathf.Max(mLis_Item.Count - 1, 0), 0);
    }

    void Update()
    {
        RectTransform container = Container;
        Vector2 pos = container.anchoredPosition;
        if (mCentering)
        {
            Vector2 target = new Vector2(mTargetIndex * CellSize.x, pos.y);
            pos = Vector2.Lerp(pos, target, Mathf.Clamp01(f_CenterSpeed * Time.deltaTime));
            if (Mathf.Abs(pos.x - target.x) < 1f)
            {
                pos = target;
                mCentering = false;
            }
            container.anchoredPosition = pos;
        }
        // Reported only at rest on an item, so items passed on the way are not reported.
        if (mLis_Item.Count > 0 && Mathf.Abs(pos.x - mLastX) < 0.01f)
        {
            int data = Mathf.Clamp(Mathf.RoundToInt(-pos.x / CellSize.x), 0, mLis_Item.Count - 1);
            if ((mReport || data != mCenterData) && Mathf.Abs(pos.x + data * CellSize.x) < 1f)
            {
                mReport = false;
                mCenterData = data;
                ED_CenterItem?.Invoke(data, data);
            }
        }
        mLastX = pos.x;
    }
}
