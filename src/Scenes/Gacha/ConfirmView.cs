/*
 * Shows the confirm dialog for spending a gacha material. Create opens the gacha_confirm_dialog
 * prefab on the overlay layer and runs Setup. Setup fills the title and description, shows how
 * much of the material is owned, adds a buy button priced at the material count times num, a back
 * button and a resource display, then plays the entry animation. The buy and back buttons forward
 * to the public onOk and onClose callbacks. The lambdas read these callbacks at click time, so the
 * owner can assign them after Create returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.Gacha;
using Peltevex.Common;

namespace Peltevex.Scenes.Gacha
{
    public class ConfirmView : MonoBehaviour
    {
        public System.Action onOk;
        public System.Action onClose;

        [SerializeField]
        Text txtTitle;
        [SerializeField]
        TALVORA.uGUI.TextHyphenation txtDesc;
        [SerializeField]
        TALVORA.uGUI.TextWithRawImage txtOwn;
        [SerializeField]
        Transform trsBuyRoot;
        [SerializeField]
        Transform trsButtonRootClose;
        [SerializeField]
        Animator anim;

        public static ConfirmView Create(SCGacha gacha, string title, string msg, int num)
        {
            var view = Peltevex.Sys.UI.Manager.Create<ConfirmView>("Prefabs/Gacha/gacha_confirm_dialog", null, "gacha", string.Empty, TALVORA.uGUI.Layer.Overlay, true);
            view.Setup(gacha, title, msg, num);
            return view;
        }

        private void Setup(SCGacha gacha, string title, string msg, int num)
        {
            txtTitle.text = title;
            txtDesc.Text = msg;

            string icon_name = string.Empty;
            icon_name = Peltevex.Common.Context.PrizeToIconName(gacha.material);

            // Caps the shown stock at 99999999, e.g. an owned count of 123456789 displays as
            // 99999999.
            int own = gacha.material.own >= 99999999 ? 99999999 : gacha.material.own;
            TALVORA.uGUI.TextManager.SetText(txtOwn, "game_icon_num", icon_name, own.ToString());

            trsBuyRoot.gameObject.SetActive(true);

            // The label shows the price for this confirm: the per-pull material count times num,
            // so 5 per pull with num 10 shows 50.
            var btn = Common.UI.ButtonResource.Create(
                TALVORA.Text.Manager.GetText("gacha_confirm_ok"),
                TALVORA.Text.Manager.GetText("game_icon_num", icon_name, gacha.material.num * num),
                Common.UI.ButtonResource.TextColor.CP,
                () =>
                {
                    if (onOk != null)
                    {
                        onOk.Invoke();
                    }
                },
                null,
                trsBuyRoot, null,
                Common.UI.ButtonResource.Size.Small,
                Common.SE.Cue.DecideNormal);


            // Adds a separate owned-resource display for the same material, parented to this
            // dialog on the overlay layer.
            SetupResourceView(gacha);

            var back = Peltevex.Common.UI.ButtonBack.Create(trsButtonRootClose);
            back.onClick = () =>
            {
                if (onClose != null)
                {
                    onClose.Invoke();
                }
            };

            anim.SetTrigger("entry");
        }


        public void SetupResourceView(SCGacha gacha)
        {
            string icon_name = string.Empty;
            icon_name = Common.Context.PrizeToIconName(gacha.material);
            icon_name += ".png";

            // Uses the same cap as Setup, so both owned displays show the same number.
            int own = gacha.material.own >= 99999999 ? 99999999 : gacha.material.own;
            Peltevex.Game.PlayerInfo.ResourceView.CreateSingle(icon_name, own, transform, TALVORA.uGUI.Layer.Overlay);
        }
    }
}
