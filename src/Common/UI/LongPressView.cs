/*
 * Manages a single shared touch effect that the long-press handlers drive through static methods.
 * Create builds the prefab once and keeps it in a static field. OnTouch, OnRelease and
 * SetTouchPosition return without effect until Create has run. OnTouch plays the touch animation
 * and marks the effect shown, and OnRelease plays the out animation and clears the mark. An
 * animation event also clears the mark, and IsView reports the mark to callers.
 */
using UnityEngine;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    public class LongPressView
        : MonoBehaviour
    {
        private static LongPressView instance = null;

        public static bool IsView
        {
            get
            {
                // False whenever no instance exists.
                return instance != null ? instance.isView : false;
            }
        }

        [SerializeField]
        private RectTransform rtrs;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private EventReceiver eventReceiver;

        private bool isView = false;

        public static LongPressView Create()
        {
            if (instance == null)
            {
                instance = Manager.Create<LongPressView>("Prefabs/Common/UI/touch_bar", group: "touch_bar", layer: TALVORA.uGUI.Layer.System);

                // Any animation event clears the shown flag, independently of OnRelease, which
                // lets LongPressEvent show the effect again.
                instance.eventReceiver.onEvent = (value) =>
                {
                    instance.isView = false;
                };
            }

            return instance;
        }

        /// <summary>
        /// タッチをエフェクト表示
        /// </summary>
        public static void OnTouch()
        {
            if (instance == null)
            {
                return;
            }

            instance.anim.SetTrigger("touch");

            instance.isView = true;
        }

        /// <summary>
        /// タッチエフェクトを解除
        /// </summary>
        public static void OnRelease()
        {
            if (instance == null)
            {
                return;
            }

            // Returns while the effect is inactive in the hierarchy, leaving both the trigger and
            // the shown flag untouched.
            if (!instance.gameObject.activeInHierarchy)
            {
                return;
            }

            instance.anim.SetTrigger("out");

            instance.isView = false;
        }

        /// <summary>
        /// タッチ座標入力
        /// </summary>
        public static void SetTouchPosition(Vector2 touchPos)
        {
            if (instance == null)
            {
                return;
            }

            Camera camera = TALVORA.uGUI.Manager.CameraUI;

            Vector2 pos;
            // Converts the screen touch point into this object's local rect space through the UI
            // camera, then uses it as the effect rect's anchored position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(instance.transform as RectTransform, touchPos, TALVORA.uGUI.Manager.CameraUI, out pos);

            instance.rtrs.anchoredPosition = pos;
        }
    }


}
