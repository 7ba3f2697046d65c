// Stand-in for Unity's UnityEngine.UI.ScrollRect: the content's place in the viewport, its normalized position, drags and onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        /// <summary>
        /// Elasticity, inertia and deceleration are stored but never read in this stub, so motion
        /// stops when the drag ends, unlike Unity, where inertia keeps it going.
        /// </summary>
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Velocity;
        bool m_Dragging;
        Vector3 m_PrevPosition;
        bool m_HasPrev;

        public RectTransform content { get { return PlaceholderParts.Part(this, ref m_Content, "Content"); } set { m_Content = value; } }
        public RectTransform viewport { get { return PlaceholderParts.Part(this, ref m_Viewport, "Viewport"); } set { m_Viewport = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // The content's and the view's extents along an axis, in the view's space.
        void Bounds(int axis, out float cMin, out float cSize, out float vMin, out float vSize)
        {
            cMin = cSize = vMin = vSize = 0f;
            var view = viewRect;
            if (view == null) return;
            var vr = view.rect;
            vMin = vr.min[axis]; vSize = vr.size[axis];
            if (m_Content == null) { cMin = vMin; cSize = vSize; return; }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float lo = float.MaxValue, hi = float.MinValue;
            foreach (var c in corners)
            {
                float v = view.InverseTransformPoint(c)[axis];
                lo = Mathf.Min(lo, v); hi = Mathf.Max(hi, v);
            }
            cMin = lo; cSize = hi - lo;
        }

        float GetNormalized(int axis)
        {
            float cMin, cSize, vMin, vSize;
            Bounds(axis, out cMin, out cSize, out vMin, out vSize);
            if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            float cMin, cSize, vMin, vSize;
            Bounds(axis, out cMin, out cSize, out vMin, out vSize);
            float hidden = cSize - vSize;
            float newMin = vMin - value * hidden;
            var lp = m_Content.localPosition;
            float pos = lp[axis] + newMin - cMin;
            if (Mathf.Abs(lp[axis] - pos) > 0.01f)
            {
                lp[axis] = pos;
                m_Content.localPosition = lp;
                m_Velocity[axis] = 0f;
            }
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        // With Clamped movement the content stays inside the view; the other types are left where the drag put them.
        void Clamp()
        {
            if (m_MovementType != MovementType.Clamped || m_Content == null) return;
            for (int axis = 0; axis < 2; axis++)
            {
                float cMin, cSize, vMin, vSize;
                Bounds(axis, out cMin, out cSize, out vMin, out vSize);
                float offset = 0f;
                if (cSize <= vSize) offset = vMin - cMin;
                else if (cMin > vMin) offset = vMin - cMin;
                else if (cMin + cSize < vMin + vSize) offset = vMin + vSize - (cMin + cSize);
                if (offset != 0f) { var lp = m_Content.localPosition; lp[axis] += offset; m_Content.localPosition = lp; }
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive()) return;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData == null || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            // The pointer delta is added as is in this stub, unlike Unity, which converts the
            // pointer into the view's local space and, with Elastic movement, damps motion past
            // the edges.
            SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
            Clamp();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null || data == null) return;
            // On a rect that scrolls on one axis, this stub drops the other axis's delta, unlike
            // Unity, which moves the larger delta onto the scrolling axis.
            var delta = data.scrollDelta;
            delta.y *= -1;
            SetContentAnchoredPosition(m_Content.anchoredPosition - delta * m_ScrollSensitivity);
            Clamp();
        }

        // Each frame a moved content raises onValueChanged with the new normalized position, as in Unity.
        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            var p = m_Content.localPosition;
            // Only a change of the content's local position raises the event in this stub, unlike
            // Unity, which also raises it when the content or view bounds change.
            if (m_HasPrev && p != m_PrevPosition) m_OnValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = p;
            m_HasPrev = true;
        }

        protected override void OnEnable() { m_HasPrev = false; }
        protected override void OnDisable() { m_Velocity = Vector2.zero; }
    }
}
