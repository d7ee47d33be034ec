// Engine stand-in: UnityEngine.UI.ScrollRect. Dragging moves the content inside the view (the scroll
// rect's own rect) and the normalized positions are read from and written to the content's place, as
// the engine computes them; a move of the content, dragged or set, raises onValueChanged once in the
// frame's update pass (the engine does it in LateUpdate). Plainer than the engine: the content stays
// within the view while dragged (no elastic overshoot) and there is no inertia. The canvases here are
// not placed or scaled, so one UI unit is one screen pixel and pointer positions map as on an overlay
// canvas.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_PrevPosition;

        private bool m_Dragging;
        private Vector2 m_PointerStartLocalCursor, m_ContentStartPosition;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        private RectTransform viewRect { get { return (RectTransform)transform; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }

        protected override void OnEnable() { if (m_Content != null) m_PrevPosition = m_Content.anchoredPosition; base.OnEnable(); }

        internal override void EngineUpdate()
        {
            if (m_Content == null || m_Content.anchoredPosition == m_PrevPosition) return;
            m_PrevPosition = m_Content.anchoredPosition;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out localCursor)) return;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            position += CalculateOffset(position - m_Content.anchoredPosition);
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            m_Content.anchoredPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        /// <summary>Stops the content's inertial movement; there is none here, the content moves only when dragged or set.</summary>
        public virtual void StopMovement() { }

        protected override void OnDisable() { m_Dragging = false; base.OnDisable(); }

        // The view's and the content's boxes in the view's space; content smaller than the view counts
        // as the view's size, grown about the content's pivot (as the engine's UpdateBounds).
        private void GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            Rect r = viewRect.rect;
            viewMin = new Vector2(r.xMin, r.yMin);
            viewMax = new Vector2(r.xMax, r.yMax);
            Vector3[] corners = new Vector3[4];
            m_Content.GetLocalCorners(corners);
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 c in corners)
            {
                Vector2 p = viewRect.InverseTransformPoint(m_Content.TransformPoint(c));
                contentMin = Vector2.Min(contentMin, p);
                contentMax = Vector2.Max(contentMax, p);
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = (viewMax[axis] - viewMin[axis]) - (contentMax[axis] - contentMin[axis]);
                if (excess <= 0) continue;
                float pivot = m_Content.pivot[axis];
                contentMin[axis] -= excess * pivot;
                contentMax[axis] += excess * (1 - pivot);
            }
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 viewMin, viewMax, min, max, offset = Vector2.zero;
            GetBounds(out viewMin, out viewMax, out min, out max);
            min += delta;
            max += delta;
            if (m_Horizontal)
            {
                if (min.x > viewMin.x) offset.x = viewMin.x - min.x;
                else if (max.x < viewMax.x) offset.x = viewMax.x - max.x;
            }
            if (m_Vertical)
            {
                if (max.y < viewMax.y) offset.y = viewMax.y - max.y;
                else if (min.y > viewMin.y) offset.y = viewMin.y - min.y;
            }
            return offset;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0;
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float hidden = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            if (hidden <= 0 || Mathf.Approximately(hidden, 0)) return viewMin[axis] > contentMin[axis] ? 1 : 0;
            return (viewMin[axis] - contentMin[axis]) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float hidden = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            float contentMinPosition = viewMin[axis] - value * hidden;
            Vector3 localPosition = m_Content.localPosition;
            float newLocalPosition = localPosition[axis] + contentMinPosition - contentMin[axis];
            if (Mathf.Abs(localPosition[axis] - newLocalPosition) <= 0.01f) return;
            localPosition[axis] = newLocalPosition;
            m_Content.localPosition = localPosition;
        }
    }
}
