/*
 * Moves a scroll view's content toward a target anchored position over several frames. OnDrag
 * cancels the move. OnEndDrag sets a new target from the drag velocity and passes it through
 * sListScrollRect.GetAnchoredPositionByPos. SetTargetPos targets a cell index. Update eases the
 * content toward the target and snaps it once the x gap is small.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; //使用UGUI的事件系统

public class ListToCenter : MonoBehaviour, IEndDragHandler, IDragHandler
{
    public ListScrollRect sListScrollRect;
    public ScrollRect.MovementType setMovementType;
    public ScrollRect _scrollView;
    private RectTransform _container;
    public Vector2 _targetPos;
	public float centerSpeed = 9f;		//数值越大，归位的速度越快

    public float minDistance=1;
    public bool _centering;
    void Awake()
    {
        _scrollView = GetComponent<ScrollRect>();
        _container = _scrollView.content.gameObject.GetComponent<RectTransform>();
        _scrollView.movementType = setMovementType;
    }
    void Update()
    {      
        //将控件移动到指定坐标 
        if (_centering)
        {
            Vector2 pos = _container.anchoredPosition;  //当前控件的位置

            // The step fraction is centerSpeed times the frame time, clamped to 1. At 9 and a
            // frame time of 0.016 s it is about 0.144, so each frame closes roughly 14% of the
            // remaining gap.
            pos = Vector2.Lerp(_container.anchoredPosition, _targetPos, Mathf.Clamp01(centerSpeed * Time.deltaTime));
            _container.anchoredPosition = pos;
            
            // Only x is compared, so a leftover y gap does not delay the snap to the exact target.
            if (Mathf.Abs(_container.anchoredPosition.x - _targetPos.x) < minDistance)
            {
                _container.anchoredPosition = _targetPos;
                _centering = false;
            }
        }
    }
    /// <summary>
    /// 设置目标坐标
    /// </summary>
    public void SetTargetPos(int dataIndex)
    {
        _centering = true;
        // With a cell width of 100, index 3 gives x = -300, which shifts the content left by three
        // cells.
        _targetPos = new Vector2(-sListScrollRect.CellSize.x * (dataIndex), 0f);
    }

    #region 拖动结束
    /// <summary>
    /// 拖动结束时调用
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        _centering = true;
        // Compares the previous target with the current position to decide which way to extend the
        // throw.
        var isLeft = _targetPos.x < _container.anchoredPosition.x;
		var changeSpeed = _scrollView.velocity;  //滚动视图的速度
		// The throw distance is 8% of the horizontal speed. The absolute value is used because
		// isLeft supplies the sign.
		changeSpeed.x = Mathf.Abs(changeSpeed.x) * 0.08f;    

        if(isLeft)
            _targetPos = _container.anchoredPosition + changeSpeed;
        else
            _targetPos = _container.anchoredPosition - changeSpeed;
        
        _targetPos = sListScrollRect.GetAnchoredPositionByPos(_targetPos);
    }
    #endregion

    #region 拖动时
    /// <summary>
    /// 拖动时调用
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        //中途开始拖拽，取消归位
        _centering = false;
    }
    #endregion
}
