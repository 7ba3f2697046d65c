/*
 * Turns pointer input into either a click or a long press. Pointer down starts a timer that Update
 * advances in unscaled time while pressed. At 0.1 seconds the timer shows the shared touch effect,
 * and at 0.5 seconds it fires onLongPress and then the code-side callback. A fired long press sets
 * a flag that makes the following click return without invoking onClick. Release and exit both
 * reset the timer, and only release hides the touch effect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Peltevex.Common.UI
{
    public class LongPressEvent
        : MonoBehaviour
        , IPointerDownHandler
        , IPointerUpHandler
        , IPointerExitHandler
        , IPointerClickHandler
    {
        protected const float LONG_PRESS_VIEW_WAIT_TIME = 0.1f;

        protected float timer = 0;

        protected bool pressed = false;

        protected bool longPressFired = false;

        public UnityEvent onLongPress = new UnityEvent();

        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Code-side hook run after onLongPress; subclasses assign it.
        /// </summary>
        protected System.Action onLongPressed = null;

        public bool isLongPressView = true;

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            // Cleared on every new press, so an earlier long press cannot swallow this press's
            // click.
            longPressFired = false;
            timer = 0f;
            LongPressView.SetTouchPosition(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
            timer = 0f;
            LongPressView.OnRelease();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            pressed = false;
            timer = 0f;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            pressed = false;
            timer = 0f;

            if (longPressFired)
            {
                return;
            }

            onClick.Invoke();
        }

        protected virtual void Update()
        {
            // Both the effect and the long-press timing depend on isLongPressView; with it off, no
            // long press fires and every click reaches onClick.
            if (pressed && isLongPressView)
            {
                timer += Time.unscaledDeltaTime;

                // Shows the effect once, only when none is already visible.
                if (timer >= LONG_PRESS_VIEW_WAIT_TIME && !LongPressView.IsView)
                {
                    LongPressView.OnTouch();
                }

                // 0.5秒押し続けた場合を長押しとみなす
                if (timer >= 0.5f)
                {
                    // Set before pressed is cleared, so the click that arrives on release is
                    // ignored.
                    longPressFired = true;
                    onLongPress.Invoke();

                    pressed = false;
                    timer = 0f;

                    if (onLongPressed != null)
                    {
                        onLongPressed();
                    }
                }
            }
        }
    }
}
