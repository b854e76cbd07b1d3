/*
 * Drives a paged horizontal ScrollRect in which page n sits at normalized position n *
 * m_pageAreaSize. InitAwake collects the active toggles and sets the page count from itemConnect's
 * children, so it must run before any ChangePage call, since ChangePage indexes mToggleList.
 * ChangePage clamps the page and either sets the position at once or starts a target that Update
 * eases toward with SmoothDamp. It then turns on the matching toggle and raises OnPageChange. A
 * drag stops any easing, and the drag end decides whether to advance one page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public RectTransform itemConnect;
    public ToggleGroup toggleGroup;
    System.Collections.Generic.List<Toggle> mToggleList;

    [SerializeField]
    private bool buttonPageEnable;

    private int m_nowPage = 0; //当前页面
    private int m_pageCount;
    public int m_dragNum = 3;   // 拖动卡槽数量
    
    private float m_pageAreaSize; //每页的范围
    private const float SCROLL_SMOOTH_TIME = 0.1f; //拖动的平滑系数
    private const float SCROLL_MOVE_SPEED = 1f; //移动速度
    private float scrollMoveSpeed;
    private bool scrollNeedMove = false; //是否需要进行移动
    private float scrollTargetValue; //移动的目标值

    public ScrollRect scrollRect;

    bool isRegistEvent = false;
    public ED_Void_I OnPageChange;

    public void InitAwake()
    {
        // Each child of itemConnect counts as one page; the value goes to the two-int InitManager
        // overload.
        int layoutNum = itemConnect.transform.childCount;
        mToggleList = new System.Collections.Generic.List<Toggle>();
        for (int i = 0; i < toggleGroup.transform.childCount; i++)
        {
            if (toggleGroup.transform.GetChild(i).gameObject.activeSelf)
            {
                mToggleList.Add(toggleGroup.transform.GetChild(i).GetComponent<Toggle>());
            }
        }

        // At least one active toggle is needed. ChangePage indexes the toggles by page number, so
        // there should be one toggle per page.
        mToggleList[0].isOn = true;
        scrollMoveSpeed = SCROLL_MOVE_SPEED;

        InitManager(layoutNum);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_allItemNum">子物体数量</param>
    /// <param name="pageItemSize">页面子物体 </param>
    /// <param name="isNeedChangeSize">是否需要设置级联控件大小</param>
    /// <param name="pageNum">起始页面</param>
    public void InitManager(int _allItemNum, Vector2 pageItemSize, bool isNeedChangeSize = true, int pageNum = 0, bool isShowAnim = false)
    {
        RegistEvent();

        int pageItemTotal = (int)(pageItemSize.x * pageItemSize.y);
        // Rounds the page count up: 10 items on a 3x2 page (6 per page) give 1 + 1 = 2 pages.
        m_pageCount = _allItemNum / pageItemTotal + (_allItemNum % pageItemTotal == 0 ? 0 : 1);

        // Spacing between pages in normalized units: 2 pages give 1.0 and 5 pages give 0.25. A
        // single page gives 0, so every page maps to position 0.
        m_pageAreaSize = m_pageCount > 1 ? 1.0f / (m_pageCount - 1) : 0f;

        // isShowAnim is not passed on, so ChangePage uses its default and animates.
        ChangePage(pageNum);
    }

    public void InitManager(int pageNum,int targetPage = 0, bool isShowAnim = false)
    {
        RegistEvent();
        m_pageCount = pageNum;
        m_pageAreaSize = m_pageCount > 1 ? 1.0f / (m_pageCount - 1) : 0f;
        ChangePage(targetPage, isShowAnim);
    }

    void RegistEvent()
    {
        if (isRegistEvent)
        {
            return;
        }
        
        isRegistEvent = true;
    }

    void Paging(int num)
    {
        // Any negative value steps back one page; zero or positive steps forward. The result is
        // clamped to the valid page range.
        num = num < 0 ? -1 : 1;
        int next = Mathf.Clamp(m_nowPage + num, 0, m_pageCount - 1);
        if (m_nowPage == next)
            return;

        ChangePage(next);
    }

    void Update()
    {
        ScrollControl();
    }

    public int GetPageNum
    {
        get
        {
            return m_nowPage;
        }
    }

    void ScrollControl()
    {
        if (!scrollNeedMove)
            return;

        // Within 0.001 of the target, the position snaps and the easing stops, so Update does no
        // more work.
        if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - scrollTargetValue) < 0.001f)
        {
            scrollRect.horizontalNormalizedPosition = scrollTargetValue;
            scrollNeedMove = false;
            return;
        }
        // scrollMoveSpeed carries the SmoothDamp velocity between frames. ChangePage zeroes it
        // whenever a new animation starts.
        scrollRect.horizontalNormalizedPosition = Mathf.SmoothDamp(
            scrollRect.horizontalNormalizedPosition, scrollTargetValue,
            ref scrollMoveSpeed, SCROLL_SMOOTH_TIME
        );
    }

	float StartDragTime;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops any running page animation so the drag alone controls the position.
        scrollNeedMove = false;
        scrollTargetValue = 0;
		StartDragTime = Time.realtimeSinceStartup;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int next = m_nowPage;

        // The sign comes from where the content sits relative to the current page. With 5 pages on
        // page 1 (0.25), a position of 0.3 gives +1.
        int direction = scrollRect.horizontalNormalizedPosition - m_nowPage * m_pageAreaSize >= 0f ? 1 : -1;

        // The page moves if the drag covers m_dragNum tenths of a page, or if the drag lasted
        // under 0.5 s. With m_dragNum 3 and spacing 0.25 the threshold is 0.075, so a 0.05 drag
        // moves only when it is that quick.
        if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - m_nowPage * m_pageAreaSize) >= (m_pageAreaSize / 10.0f * m_dragNum) ||
		(Time.realtimeSinceStartup - StartDragTime) < 0.5f)
        {
            next += direction;
        }
        // ChangePage clamps next, so a flick past the first or last page settles on that page; the
        // default animates the move.
        ChangePage(next);
    }

    /// <summary>
    /// 翻页
    /// </summary>
    /// <param name="pageNum">翻页的页码</param>
    /// <param name="isShowAnim">是否展示动画</param>
    public void ChangePage(int pageNum, bool isShowAnim = true)
    {
        // Clamps the request to the page range. With m_pageCount 0, pageNum first becomes -1 and
        // then 0.
        if (pageNum >= m_pageCount)
        {
            pageNum = m_pageCount - 1;
        }
        if (pageNum < 0)
        {
            pageNum = 0;
        }


        m_nowPage = pageNum;
        if (m_nowPage < 0)
        {
            m_nowPage = 0;
        }
        // ChangePageText also clamps m_nowPage and disables the ScrollRect when there is only one
        // page.
        ChangePageText(pageNum);
        if (isShowAnim)
        {
            scrollTargetValue = m_nowPage * m_pageAreaSize;
            scrollNeedMove = true;
            scrollMoveSpeed = 0;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = m_nowPage * m_pageAreaSize;
        }

        // mToggleList must hold an entry for every page index.
        mToggleList[m_nowPage].isOn = true;
        ChangePageText(m_nowPage);
        OnPageChange?.Invoke(m_nowPage);
    }

    public void ChangePageText(int num)
    {
        int max = m_pageCount - 1;
        m_nowPage = Mathf.Clamp(num, 0, max);
        if (max == 0)
        {
            scrollRect.enabled = false;
            return;
        }
        else
        {
            scrollRect.enabled = true;
        }
    }
}
