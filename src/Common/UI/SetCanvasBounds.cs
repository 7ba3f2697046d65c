using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// RectTransformをセーフエリアに合わせる
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class SetCanvasBounds : MonoBehaviour
    {
        /// <summary>
        /// セーフエリアが画面全体より狭い機種か
        /// </summary>
        public bool IsSafeAreaExists
        {
            get
            {
                Rect area = Static.SafeArea;
                // Any offset, or any size that differs from the screen, counts; e.g. a 2436-wide
                // screen with a safe area of width 2172 starting at x 132.
                return area.x != 0f || area.y != 0f || area.width != Screen.width || area.height != Screen.height;
            }
        }

        /// <summary>
        /// Runs once, so the anchors follow the safe area as it is when the object wakes.
        /// </summary>
        void Awake()
        {
            // A full-screen safe area leaves the anchors as the prefab set them.
            if (!IsSafeAreaExists || Screen.width <= 0 || Screen.height <= 0)
            {
                return;
            }

            Rect area = Static.SafeArea;
            RectTransform rectTransform = GetComponent<RectTransform>();
            // Anchors are fractions of the screen: x from 132 to 2304 on a 2436-wide screen gives
            // about 0.054 to 0.946.
            rectTransform.anchorMin = new Vector2(area.xMin / Screen.width, area.yMin / Screen.height);
            rectTransform.anchorMax = new Vector2(area.xMax / Screen.width, area.yMax / Screen.height);
        }
    }
}
