/*
 * Adds sound effects to the long-press handler. The click override repeats the base checks but
 * plays the click cue before onClick. Start assigns the long-press hook so that it plays the
 * long-press cue. A cue of None plays nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Peltevex.Common.UI
{
    public class LongPressEventWithSE
        : LongPressEvent
    {
        [SerializeField]
        SE.Cue clickCue = SE.Cue.None;

        [SerializeField]
        SE.Cue lpCue = SE.Cue.None;


        /// <summary>
        /// Repeats the base body instead of calling it, so the click cue plays only on clicks that
        /// do not follow a long press.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            pressed = false;
            timer = 0f;

            if (longPressFired)
            {
                return;
            }

            ClickSoundPlay();

            onClick.Invoke();
        }

        public void SetClickCue(SE.Cue cue)
        {
            clickCue = cue;
        }

        public void SetLpClickCue(SE.Cue cue)
        {
            lpCue = cue;
        }

        private void ClickSoundPlay()
        {
            if (clickCue != SE.Cue.None)
            {
                SE.Play(clickCue);
            }
        }

        private void LongPressSoundPlay()
        {
            if (lpCue != SE.Cue.None)
            {
                SE.Play(lpCue);
            }
        }

        void Start()
        {
            // The base Update calls this hook right after onLongPress.
            onLongPressed = () => {
                LongPressSoundPlay();
            };
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
