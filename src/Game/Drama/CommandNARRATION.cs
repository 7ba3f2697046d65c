/*
 * Shows a narration line in its own text box. Proc fades the text in and records it in history. It
 * then lets a tap reveal the rest of the line, waits for an advance tap plus an extra hold in auto
 * mode, and asks Prefetch what comes next. If Prefetch reports PREFETCH_LOADED, the box stays on
 * screen. Any other result fades the text out and destroys the box. Term destroys a box it still
 * holds when Prefetch is not loaded.
 */
using Peltevex.Http.Drama;
using Peltevex.Sys.Sound.SE;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sound;

namespace Peltevex.Game.Drama
{
    public struct CommandNARRATION : ICommand
    {
        /// <summary>
        /// Fade-in and fade-out each last half a second of unscaled time.
        /// </summary>
        private const float kTransitionTime = 0.5f;
        /// <summary>
        /// Extra hold in auto mode after the advance tap.
        /// </summary>
        private const float kAutoWaitTime = 0.75f;
        private SCCommand command_;
        private DramaTextBox textBox_;
        private Color textColor_;
        public CommandNARRATION(SCCommand command)
        {
            command_ = command;
            textBox_ = null;
            textColor_ = Color.clear;
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetSkipCommand();
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            SCText text = drama_player.FindText(command_.getParam0AsInt(0));
            textBox_ = drama_player.CreateNarration();
            // With no narration box, the command ends without showing the text or adding it to
            // history.
            if (null == textBox_)
            {
                yield break;
            }
            textBox_.Clear();
            textBox_.Show(false);
            textBox_.ChangeText(text.text, drama_player.IsAuto());
            // Saves the box's own colour as the fade target, so the fade-in ends at that colour. A
            // copy with alpha 0 is the starting point.
            textColor_ = textBox_.textbox_only.color;
            Color textClearColor = new Color(textColor_.r, textColor_.g, textColor_.b, 0f);
            textBox_.Show(true);
            textBox_.textbox_only.color = textClearColor;
            float time = 0f;
            while (time < kTransitionTime)
            {
                time += Time.unscaledDeltaTime;
                yield return null;
                // t is computed after the yield, so the last step can exceed 1: at time 0.51, t is
                // 1.02. Color.Lerp clamps that, and the assignment after the loop sets the exact
                // colour.
                float t = time / kTransitionTime;
                textBox_.textbox_only.color = Color.Lerp(textClearColor, textColor_, t);
            }
            textBox_.textbox_only.color = textColor_;
            drama_player.PushTextHistory(null, null, text);
            while (true == textBox_.IsInUpdate())
            {
                yield return null;
            }
            // Is_touch is called before watching for a reveal tap and again after ShowAll, the
            // same sequence CommandTALK uses around its reveal.
            drama_player.Is_touch();
            while (true == textBox_.IsInUpdate())
            {
                if (true == drama_player.Get_is_touch())
                {
                    textBox_.ShowAll();
                    drama_player.Is_touch();
                    break;
                }
                yield return null;
            }
            // Get_is_touch(true) is the advance tap that ends the line.
            while (!drama_player.Get_is_touch(true))
            {
                yield return null;
            }
            if (drama_player.IsAuto())
            {
                float auto_time = 0f;
                while (auto_time < kAutoWaitTime)
                {
                    auto_time += Time.unscaledDeltaTime;
                    yield return null;
                }
            }
            // Only PREFETCH_LOADED keeps the box. Every other result runs the reverse fade, from
            // textColor_ to clear.
            var skip = drama_player.Prefetch();
            switch (skip)
            {
                case DramaPlayer.PREFETCH_LOADED:
                    break;
                default:
                    time = 0f;
                    while (time < kTransitionTime)
                    {
                        time += Time.unscaledDeltaTime;
                        yield return null;
                        float t = time / kTransitionTime;
                        textBox_.textbox_only.color = Color.Lerp(textColor_, textClearColor, t);
                    }
                    // Restores the saved colour on the box before the object is destroyed.
                    textBox_.textbox_only.color = textColor_;
                    Object.Destroy(textBox_.gameObject);
                    textBox_ = null;
                    break;
            }
        }

        public void Term(DramaPlayer drama_player)
        {
            if ((null != textBox_) && (drama_player.Prefetch() != DramaPlayer.PREFETCH_LOADED))
            {
                textBox_.textbox_only.color = textColor_;
                textBox_.Clear();
                Object.Destroy(textBox_.gameObject);
            }
        }
    }
}
