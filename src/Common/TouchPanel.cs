/*
 * Turns an invisible UI rectangle into a touch surface that passes Unity drag and click events on
 * to callbacks a caller can assign. It derives from Graphic so the EventSystem can raycast against
 * it, yet it draws nothing. A flag is set from drag begin to drag end, and OnPointerClick drops
 * any click that arrives while that drag is still open.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltevex.Common
{
    /// <summary>
    /// タッチ処理のUI
    /// </summary>
    public class TouchPanel : Graphic, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        public Action                   onBeginDrag;
        public Action<PointerEventData> onDrag;
        public Action                   onEndDrag;
        public Action                   onClick;

        private bool isDrag;

        #region IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler

        public void OnBeginDrag(PointerEventData eventData)
        {
            this.isDrag = true;
            if (this.onBeginDrag != null)
                this.onBeginDrag();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this.onDrag != null)
                this.onDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.isDrag = false;
            if (this.onEndDrag != null)
                this.onEndDrag();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.isDrag)
                return;
            
            if (this.onClick != null)
                this.onClick();
        }

        #endregion

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Clearing the helper leaves zero vertices, so nothing is rendered while raycasts
            // still hit the rect.
            vh.Clear();
        }
    }
}
