/*
 * Builds one gacha execute button. Create instantiates the gacha_btn prefab under a given parent
 * and calls Setup, and Setup can be run again on the same view. A click goes to the public onClick
 * callback with the gacha and the single-or-multi flag fixed at setup time. The cost text shows
 * the material icon with the price for one pull or for num pulls. Enable switches the button's
 * transition mode and plays a disabled animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.Gacha;
using Peltevex.Game;
using Peltevex.Common;

namespace Peltevex.Scenes.Gacha
{
    public class ButtonView : MonoBehaviour
    {
        /// <summary>
        /// Assigned by the owner; a click while it is null does nothing.
        /// </summary>
        public System.Action<SCGacha, bool> onClick;
        [SerializeField]
        Button btn;
        [SerializeField]
        Text txtLabel;
        [SerializeField]
        TALVORA.uGUI.TextWithRawImage txtNum;
        [SerializeField]
        Animator anim;

        public static ButtonView Create(SCGacha gacha, string label, bool multi, bool fail, int num, Transform root)
        {
            var view = Peltevex.Sys.UI.Manager.Create<ButtonView>("Prefabs/Gacha/gacha_btn", root, null, null, TALVORA.uGUI.Layer.UI, false);
            view.Setup(gacha, label, multi, fail, num);
            return view;
        }

        public void Setup(SCGacha gacha, string label, bool multi, bool fail, int num)
        {
            // Clearing first keeps repeated Setup calls from stacking listeners, so one click
            // fires onClick once.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick.Invoke(gacha, multi);
                }
            });

            string t = string.Empty;
            if (!multi)
            {
                string p = string.Empty;
                if (fail)
                {
                    // When fail is set the count is wrapped in a color tag; otherwise the plain
                    // number is shown.
                    p = "<color=#787878ff>" + gacha.material.num + "</color>";
                }
                else
                {
                    p = gacha.material.num.ToString();
                }
                t = TALVORA.Text.Manager.GetText("game_icon_num", Common.Context.PrizeToIconName(gacha.material), p);
            }
            else
            {
                string p = string.Empty;
                if (fail)
                {
                    // The multi cost is the per-pull material count times num, e.g. 10 per pull
                    // with num 10 shows 100.
                    p = "<color=#787878ff>" + (gacha.material.num * num) + "</color>";
                }
                else
                {
                    p = (gacha.material.num * num).ToString();
                }
                t = TALVORA.Text.Manager.GetText("game_icon_num", Common.Context.PrizeToIconName(gacha.material), p);
            }
            txtLabel.text = label;
            txtNum.Clear();
            TALVORA.uGUI.TextManager.SetTextRaw(txtNum, string.Empty);
            TALVORA.uGUI.TextManager.SetTextRaw(txtNum, t);
        }

        public void Enable(bool enable)
        {
            if (enable)
            {
                btn.transition = Selectable.Transition.Animation;
            }
            else
            {
                // Disabling drops the animated transition and, if an Animator is assigned, fires
                // its Disabled trigger; enabling only restores the transition.
                btn.transition = Selectable.Transition.None;
                if (anim != null)
                {
                    anim.SetTrigger("Disabled");
                }
            }
        }
    }
}
