/*
 * Holds one touch-marker UI object as a static singleton and offers static calls to show, hide and
 * position its point. Create loads the prefab only when no instance exists. Remove destroys it and
 * clears the reference, so the next Create builds a new one. Entry, Out and SetTouchPosition
 * return quietly when no instance exists.
 */
using UnityEngine;
using Peltevex.Sys.UI;

namespace Peltevex.Common.TouchPoint
{
    public class View : MonoBehaviour
    {
        #region Static

        /// <summary>
        /// 使用設定
        /// ※チュートリアル時はOFFにしたい。
        /// </summary>
        public static bool Enabled = true;

        private static View instance;

        public static View Create()
        {
            if (instance == null)
            {
                instance = Manager.Create<View>("Prefabs/Common/touch_point", null, "touch_point");
            }
            
            return instance;
        }

        public static void Remove()
        {
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance.gameObject);
                instance = null;
            }
        }

        /// <summary>
        /// エントリーさせる
        /// </summary>
        public static void Entry()
        {
            if (instance == null)
                return;

            // Enabled only gates showing. Out and SetTouchPosition ignore it, so a marker already
            // shown can still be hidden after Enabled turns false.
            if (!Enabled)
                return;

            instance.point.gameObject.SetActive(true);
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        public static void Out()
        {
            if (instance == null)
                return;
            instance.point.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// タッチ位置セット
        /// </summary>
        /// <param name="touchPos"></param>
        public static void SetTouchPosition(Vector2 touchPos)
        {
            if (instance == null)
                return;

            var cameraUI = TALVORA.uGUI.Manager.CameraUI;
            Vector2 position;
            // Converts the screen-space touch into this view's own local space through the UI
            // camera, so the point's anchored position lines up with the finger.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                instance.transform as RectTransform, touchPos, TALVORA.uGUI.Manager.CameraUI, out position);
            instance.point.anchoredPosition = position;
        }
        
        #endregion

        #region Serialize members
        
        [SerializeField] 
        private RectTransform point;

        #endregion
    }
}
