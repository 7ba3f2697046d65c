/*
 * Raises onDown and onUp from pointer presses. A pressed flag pairs the two events: a down while
 * already pressed is ignored, and an up fires only after a recorded down.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// タッチの開始・終了 イベントを発火させる
    /// </summary>
    public class PointerDownUpEvent
            : MonoBehaviour
            , IPointerDownHandler
            , IPointerUpHandler
    {
        /// <summary>
        /// 連続で OnPointerDown 呼ばれたときに重複して呼び出されないようにするためのフラグ。
        /// </summary>
        protected bool pressed = false;

        /// <summary>
        /// 押した時のイベント
        /// </summary>
        public UnityEvent onDown = new UnityEvent();

        /// <summary>
        /// 離した時のイベント
        /// </summary>
        public UnityEvent onUp = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            if (pressed)
            {
                return;
            }

            pressed = true;

            onDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // An up with no recorded down is dropped, so onUp never fires more often than onDown.
            if (!pressed)
            {
                return;
            }

            // Cleared before invoking, so listeners that trigger another down are not blocked.
            pressed = false;

            onUp.Invoke();
        }
    }
}
