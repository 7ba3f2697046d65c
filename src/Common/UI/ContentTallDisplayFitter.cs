/*
 * Grows this RectTransform vertically on Awake to cover screen height outside the safe area. It
 * runs only when a SetCanvasBounds reference is set and reports a safe area, then measures against
 * the outermost Canvas above it.
 */
using UnityEngine;

namespace Peltevex.Common.UI
{
    public class ContentTallDisplayFitter : MonoBehaviour
    {
        [SerializeField]
        private SetCanvasBounds setCanvasBounds;

        private void ChangeObjectSize()
        {
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

            var oriHeight = rectTransform.rect.height;
            var oriY = rectTransform.anchoredPosition.y;

            var canvasHeight = GetCanvasRect().rect.height;
            // Half the gap between the canvas and safe-area heights. For example, a 2000 canvas
            // and an 1800 safe area give 100: the height grows by 100 and y drops by 50.
            var heightAdd = (canvasHeight - Static.SafeArea.height) / 2;

            if (oriHeight + heightAdd < (rectTransform.anchoredPosition.x + oriHeight))
            {
                //高さを変更してやる
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, oriHeight + heightAdd);
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, oriY - heightAdd / 2);
            }
        }

        private RectTransform GetCanvasRect()
        {
            Transform t;
            Canvas canvas = null;

            // The loop keeps overwriting canvas while climbing, so the result is the topmost
            // Canvas, not the nearest.
            for (t = this.transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    canvas = c;
                }
            }

            return canvas.gameObject.GetComponent<RectTransform>();
        }

        private void Awake()
        {
            if (null == setCanvasBounds)
            {
                return;
            }

            if (!setCanvasBounds.IsSafeAreaExists)
            {
                return;
            }

            ChangeObjectSize();
        }
    }
}
