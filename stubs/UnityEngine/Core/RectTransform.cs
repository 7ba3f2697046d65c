// Stand-in for Unity's RectTransform: a Transform with anchors, pivot and size.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {

        Vector2 anchorMin_ = new Vector2(0.5f, 0.5f), anchorMax_ = new Vector2(0.5f, 0.5f), pivot_ = new Vector2(0.5f, 0.5f);
        Vector2 sizeDelta_ = new Vector2(100f, 100f);

        public enum Axis { Horizontal = 0, Vertical = 1 }

        internal RectTransform() { }

        Vector2 ParentSize
        {
            get
            {
                var p = parent_ as RectTransform;
                if (p != null) return p.rect.size;
                return new Vector2(Screen.width, Screen.height);
            }
        }
        Vector2 AnchorReference
        {
            get
            {
                var p = parent_ as RectTransform;
                if (p == null) return Vector2.zero;
                var pr = p.rect;
                var size = pr.size;
                return new Vector2(pr.xMin + Mathf.Lerp(anchorMin_.x, anchorMax_.x, pivot_.x) * size.x,
                                   pr.yMin + Mathf.Lerp(anchorMin_.y, anchorMax_.y, pivot_.y) * size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(localPosition_.x - r.x, localPosition_.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition_.z); }
        }
        /// <summary>
        /// Setting the size here only stores the value, while Unity also sends
        /// OnRectTransformDimensionsChange to the object's scripts when the rect's dimensions
        /// change.
        /// </summary>
        public Vector2 sizeDelta { get { return sizeDelta_; } set { sizeDelta_ = value; } }
        public Vector2 anchorMin { get { return anchorMin_; } set { var a = anchoredPosition; anchorMin_ = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return anchorMax_; } set { var a = anchoredPosition; anchorMax_ = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return pivot_; } set { var a = anchoredPosition; pivot_ = value; anchoredPosition = a; } }

        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - sizeDelta_.x * pivot_.x, a.y - sizeDelta_.y * pivot_.y); }
            set
            {
                var o = offsetMin;
                var d = new Vector2(value.x - o.x, value.y - o.y);
                sizeDelta_ = new Vector2(sizeDelta_.x - d.x, sizeDelta_.y - d.y);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + d.x * (1 - pivot_.x), a.y + d.y * (1 - pivot_.y));
            }
        }
        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + sizeDelta_.x * (1 - pivot_.x), a.y + sizeDelta_.y * (1 - pivot_.y)); }
            set
            {
                var o = offsetMax;
                var d = new Vector2(value.x - o.x, value.y - o.y);
                sizeDelta_ = new Vector2(sizeDelta_.x + d.x, sizeDelta_.y + d.y);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + d.x * pivot_.x, a.y + d.y * pivot_.y);
            }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = sizeDelta_.x + (anchorMax_.x - anchorMin_.x) * ps.x;
                float h = sizeDelta_.y + (anchorMax_.y - anchorMin_.y) * ps.y;
                return new Rect(-pivot_.x * w, -pivot_.y * h, w, h);
            }
        }

        // the size along the axis becomes size, the anchors staying where they are
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            if (axis == Axis.Horizontal) sizeDelta_ = new Vector2(size - (anchorMax_.x - anchorMin_.x) * ps.x, sizeDelta_.y);
            else sizeDelta_ = new Vector2(sizeDelta_.x, size - (anchorMax_.y - anchorMin_.y) * ps.y);
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        internal void CopyRectFrom(RectTransform o)
        {
            anchorMin_ = o.anchorMin_; anchorMax_ = o.anchorMax_; pivot_ = o.pivot_; sizeDelta_ = o.sizeDelta_;
        }
    }
}
