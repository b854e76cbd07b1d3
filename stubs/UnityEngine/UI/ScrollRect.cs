// Plain stand-in for Unity's uGUI ScrollRect: dragging moves the content, with Unity's inertia,
// elastic/clamped bounds, normalized positions and onValueChanged, worked out from the RectTransforms.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this stub takes no scroll-wheel input and has no scrollbars or
    /// scrollSensitivity. Only pointer drags and the normalized-position setters move the content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        Vector2 mVelocity, mPointerStart, mContentStart, mPrevPosition;
        Vector2 mViewMin, mViewMax, mContentMin, mContentMax;
        bool mDragging;

        public Vector2 velocity => mVelocity;
        protected RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        /// <summary>
        /// Unity's ScrollRect ignores non-left buttons here and in OnDrag and OnEndDrag. This stub
        /// checks the button only in OnBeginDrag, so a press with any button clears the velocity,
        /// and any button's drag end stops a drag.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { mVelocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, EventCamera, out mPointerStart);
            mContentStart = content.anchoredPosition;
            mDragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { mDragging = false; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!mDragging || !IsActive()) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, EventCamera, out Vector2 cursor)) return;
            UpdateBounds();
            Vector2 position = mContentStart + (cursor - mPointerStart);
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                if (offset.x != 0) position.x -= RubberDelta(offset.x, mViewMax.x - mViewMin.x);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, mViewMax.y - mViewMin.y);
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            UpdateBounds();
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!mDragging && (offset != Vector2.zero || mVelocity != Vector2.zero))
            {
                Vector2 position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        float speed = mVelocity[axis];
                        position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + offset[axis], ref speed, elasticity, Mathf.Infinity, dt);
                        mVelocity[axis] = Mathf.Abs(speed) < 1 ? 0 : speed;
                    }
                    else if (inertia)
                    {
                        mVelocity[axis] *= Mathf.Pow(decelerationRate, dt);
                        if (Mathf.Abs(mVelocity[axis]) < 1) mVelocity[axis] = 0;
                        position[axis] += mVelocity[axis] * dt;
                    }
                    else mVelocity[axis] = 0;
                }
                if (movementType == MovementType.Clamped) position += CalculateOffset(position - content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (mDragging && inertia && dt > 0)
                mVelocity = Vector2.Lerp(mVelocity, (content.anchoredPosition - mPrevPosition) / dt, dt * 10);
            // Unity also fires onValueChanged when the view or content bounds change while the
            // position stays the same. This stub fires only when the content's anchored position
            // changes.
            if (content.anchoredPosition != mPrevPosition)
            {
                onValueChanged.Invoke(normalizedPosition);
                mPrevPosition = content.anchoredPosition;
            }
        }

        protected internal override void OnCloned(Component source) { base.OnCloned(source); onValueChanged = new ScrollRectEvent(); }

        Camera EventCamera { get { Canvas c = GetComponentInParent<Canvas>(); return c != null ? c.worldCamera : null; } }

        void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position != content.anchoredPosition) content.anchoredPosition = position;
            UpdateBounds();
        }

        /// <summary>The view's rect and the content's corners in the view's space; content smaller
        /// than the view is widened to it around its pivot, as Unity does.</summary>
        void UpdateBounds()
        {
            Rect v = viewRect.rect;
            mViewMin = v.min; mViewMax = v.max;
            if (content == null) { mContentMin = mContentMax = Vector2.zero; return; }
            Rect r = content.rect;
            mContentMin = new Vector2(float.MaxValue, float.MaxValue);
            mContentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in new[] { r.min, r.max, new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
            {
                Vector2 p = viewRect.InverseTransformPoint(content.TransformPoint(corner));
                mContentMin = Vector2.Min(mContentMin, p);
                mContentMax = Vector2.Max(mContentMax, p);
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = (mViewMax[axis] - mViewMin[axis]) - (mContentMax[axis] - mContentMin[axis]);
                if (excess <= 0) continue;
                float shift = -excess * (content.pivot[axis] - 0.5f), center = (mContentMin[axis] + mContentMax[axis]) / 2 + shift;
                float half = (mViewMax[axis] - mViewMin[axis]) / 2;
                mContentMin[axis] = center - half;
                mContentMax[axis] = center + half;
            }
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Vector2 min = mContentMin + delta, max = mContentMax + delta;
            if (horizontal)
            {
                float maxOffset = mViewMax.x - max.x, minOffset = mViewMin.x - min.x;
                if (minOffset < -0.001f) offset.x = minOffset;
                else if (maxOffset > 0.001f) offset.x = maxOffset;
            }
            if (vertical)
            {
                float maxOffset = mViewMax.y - max.y, minOffset = mViewMin.y - min.y;
                if (maxOffset < -0.001f) offset.y = maxOffset;
                else if (minOffset > 0.001f) offset.y = minOffset;
            }
            return offset;
        }

        static float RubberDelta(float overStretching, float viewSize)
            => viewSize <= 0 ? 0 : (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);

        float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = mContentMax[axis] - mContentMin[axis], viewSize = mViewMax[axis] - mViewMin[axis];
            if (contentSize <= viewSize) return mViewMin[axis] > mContentMin[axis] ? 1 : 0;
            return (mViewMin[axis] - mContentMin[axis]) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            UpdateBounds();
            float hidden = (mContentMax[axis] - mContentMin[axis]) - (mViewMax[axis] - mViewMin[axis]);
            Vector2 anchored = content.anchoredPosition;
            float target = anchored[axis] + (mViewMin[axis] - value * hidden) - mContentMin[axis];
            if (Mathf.Abs(anchored[axis] - target) <= 0.01f) return;
            anchored[axis] = target;
            content.anchoredPosition = anchored;
            mVelocity[axis] = 0;
            UpdateBounds();
        }
    }
}
