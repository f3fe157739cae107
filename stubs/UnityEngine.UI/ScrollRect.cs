// Stand-in for Unity's ScrollRect: dragging moves the content with the pointer (clamped or elastic
// against the viewport), then inertia decelerates it in LateUpdate; normalized positions come from the content and
// viewport bounds.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only drag input is handled here; Unity's ScrollRect also reacts to scroll-wheel events and
    /// drives scrollbars.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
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
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 m_Velocity, m_PointerStart, m_ContentStart, m_PrevPosition, m_DragPrev;
        Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;
        bool m_Dragging;

        protected RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        static float Get(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }
        static Vector2 With(Vector2 v, int axis, float value) { if (axis == 0) v.x = value; else v.y = value; return v; }

        float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float hidden = Get(m_ContentMax, axis) - Get(m_ContentMin, axis) - (Get(m_ViewMax, axis) - Get(m_ViewMin, axis));
            float over = Get(m_ViewMin, axis) - Get(m_ContentMin, axis);
            if (hidden <= 0f)
                return over > 0f ? 1f : 0f;
            return over / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
                return;
            UpdateBounds();
            float hidden = Get(m_ContentMax, axis) - Get(m_ContentMin, axis) - (Get(m_ViewMax, axis) - Get(m_ViewMin, axis));
            float move = Get(m_ViewMin, axis) - value * hidden - Get(m_ContentMin, axis);
            if (Mathf.Abs(move) > 0.01f)
            {
                Vector3 lp = content.localPosition;
                if (axis == 0) lp.x += move; else lp.y += move;
                content.localPosition = lp;
                m_Velocity = With(m_Velocity, axis, 0f);
                UpdateBounds();
            }
        }

        // Content and viewport bounds in the viewport's space; content smaller than the viewport is grown around its pivot.
        protected void UpdateBounds()
        {
            Rect v = viewRect.rect;
            m_ViewMin = new Vector2(v.x, v.y);
            m_ViewMax = new Vector2(v.x + v.width, v.y + v.height);
            if (content == null)
            {
                m_ContentMin = m_ViewMin;
                m_ContentMax = m_ViewMax;
                return;
            }
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var view = viewRect;
            m_ContentMin = new Vector2(float.MaxValue, float.MaxValue);
            m_ContentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                Vector3 p = view.InverseTransformPoint(c);
                m_ContentMin = new Vector2(Mathf.Min(m_ContentMin.x, p.x), Mathf.Min(m_ContentMin.y, p.y));
                m_ContentMax = new Vector2(Mathf.Max(m_ContentMax.x, p.x), Mathf.Max(m_ContentMax.y, p.y));
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float diff = (Get(m_ViewMax, axis) - Get(m_ViewMin, axis)) - (Get(m_ContentMax, axis) - Get(m_ContentMin, axis));
                if (diff > 0f)
                {
                    float pivot = Get(content.pivot, axis);
                    m_ContentMin = With(m_ContentMin, axis, Get(m_ContentMin, axis) - diff * pivot);
                    m_ContentMax = With(m_ContentMax, axis, Get(m_ContentMax, axis) + diff * (1f - pivot));
                }
            }
        }

        // The move that brings the content, shifted by delta, back inside the viewport on the scrolling axes.
        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted)
                return offset;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical)
                    continue;
                float min = Get(m_ContentMin, axis) + Get(delta, axis), max = Get(m_ContentMax, axis) + Get(delta, axis);
                if (min > Get(m_ViewMin, axis))
                    offset = With(offset, axis, Get(m_ViewMin, axis) - min);
                else if (max < Get(m_ViewMax, axis))
                    offset = With(offset, axis, Get(m_ViewMax, axis) - max);
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 cur = content.anchoredPosition;
            if (!horizontal)
                position.x = cur.x;
            if (!vertical)
                position.y = cur.y;
            if (position.x != cur.x || position.y != cur.y)
            {
                content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStart);
            m_ContentStart = m_DragPrev = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local))
                return;
            UpdateBounds();
            Vector2 position = m_ContentStart + (local - m_PointerStart);
            // Unity instead pulls the overshoot back along a rubber-band curve scaled by the
            // viewport size, so dragging farther past the edge gains less and less.
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            // Clamped stops at the edge; Elastic lets the content go half the overshoot past it.
            if (movementType == MovementType.Clamped)
                position += offset;
            else if (movementType == MovementType.Elastic)
                position += offset * 0.5f;
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
                return;
            UpdateBounds();
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    float v = Get(m_Velocity, axis), p = Get(position, axis), o = Get(offset, axis);
                    if (movementType == MovementType.Elastic && o != 0f)
                    {
                        // Takes a linear step of dt/elasticity toward the edge and snaps once
                        // under half a unit. Unity uses Mathf.SmoothDamp with elasticity as the
                        // smooth time and keeps the velocity it damps.
                        float k = elasticity > 0f ? Mathf.Min(1f, dt / elasticity) : 1f;
                        p += Mathf.Abs(o) < 0.5f ? o : o * k;
                        v = 0f;
                    }
                    else if (inertia)
                    {
                        v *= Mathf.Pow(decelerationRate, dt);
                        if (Mathf.Abs(v) < 1f)
                            v = 0f;
                        p += v * dt;
                    }
                    else
                        v = 0f;
                    m_Velocity = With(m_Velocity, axis, v);
                    position = With(position, axis, p);
                }
                if (movementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - content.anchoredPosition);
                    position += offset;
                    if (offset.x != 0f) m_Velocity.x = 0f;
                    if (offset.y != 0f) m_Velocity.y = 0f;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && inertia && dt > 0f)
            {
                Vector2 newVelocity = (content.anchoredPosition - m_DragPrev) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10f);
                m_DragPrev = content.anchoredPosition;
            }
            if (content.anchoredPosition != m_PrevPosition)
            {
                // Raised only when the anchored position moved, while Unity also raises
                // onValueChanged when the view or content bounds change, such as on a resize.
                m_OnValueChanged.Invoke(normalizedPosition);
                m_PrevPosition = content.anchoredPosition;
            }
        }
    }
}
