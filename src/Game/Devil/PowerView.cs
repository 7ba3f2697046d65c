/*
 * Fills a panel with a devil's physical and magic attack and defence values and, when asked, their
 * bonuses. It plays the panel's entry animation whenever the panel is enabled. Create builds the
 * panel under root and calls Setup at once, and Setup can be called again to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;

namespace Peltevex.Game.Devil
{
    public class PowerView : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private Text txtPhyAtk;
        [SerializeField]
        private Text txtPhyDef;
        [SerializeField]
        private Text txtMagAtk;
        [SerializeField]
        private Text txtMagDef;

        [SerializeField]
        private Text txtPhyAtkBonus;
        [SerializeField]
        private Text txtPhyDefBonus;
        [SerializeField]
        private Text txtMagAtkBonus;
        [SerializeField]
        private Text txtMagDefBonus;

        [SerializeField]
        private Animator anim;
        #endregion


        #region Public
        public static PowerView Create(Peltevex.Http.Devil.SCDevil devil, Transform root, bool isBonus = true)
        {
            PowerView view = Manager.Create<PowerView>(
                "Prefabs/Devil/devil_power",
                root,
                null,
                null,
                TALVORA.uGUI.Layer.UI,
                false);
            view.Setup(devil, isBonus);
            return view;
        }

        public void Setup(Peltevex.Http.Devil.SCDevil devil, bool isBonus = true)
        {
            this.txtPhyAtk.text = devil.patk.ToString();
            this.txtPhyDef.text = devil.pdef.ToString();
            this.txtMagAtk.text = devil.matk.ToString();
            this.txtMagDef.text = devil.mdef.ToString();

            // When isBonus is false the bonus labels are not touched, so they keep their prefab or
            // previous visibility and text.
            if (isBonus)
            {
                // A zero bonus hides its label. Otherwise the custom format "+#;-#;" adds a plus
                // sign to positive values, so 12 becomes "+12" and -5 becomes "-5", and the result
                // fills the localized game_bonus_value text.
                if (devil.patk_bns == 0)
                {
                    this.txtPhyAtkBonus.gameObject.SetActive(false);
                }
                else
                {
                    this.txtPhyAtkBonus.gameObject.SetActive(true);
                    this.txtPhyAtkBonus.text = TALVORA.Text.Manager.GetText("game_bonus_value", devil.patk_bns.ToString("+#;-#;"));
                }

                if (devil.pdef_bns == 0)
                {
                    this.txtPhyDefBonus.gameObject.SetActive(false);
                }
                else
                {
                    this.txtPhyDefBonus.gameObject.SetActive(true);
                    this.txtPhyDefBonus.text = TALVORA.Text.Manager.GetText("game_bonus_value", devil.pdef_bns.ToString("+#;-#;"));
                }

                if (devil.matk_bns == 0)
                {
                    this.txtMagAtkBonus.gameObject.SetActive(false);
                }
                else
                {
                    this.txtMagAtkBonus.gameObject.SetActive(true);
                    this.txtMagAtkBonus.text = TALVORA.Text.Manager.GetText("game_bonus_value", devil.matk_bns.ToString("+#;-#;"));
                }

                if (devil.mdef_bns == 0)
                {
                    this.txtMagDefBonus.gameObject.SetActive(false);
                }
                else
                {
                    this.txtMagDefBonus.gameObject.SetActive(true);
                    this.txtMagDefBonus.text = TALVORA.Text.Manager.GetText("game_bonus_value", devil.mdef_bns.ToString("+#;-#;"));
                }
            }

        }
        #endregion


        #region MonoBehaviour
        private void OnEnable()
        {
            // Fires on every enable, so showing the panel again replays its entry animation.
            anim.SetTrigger("entry");
        }

        #endregion
    }
}
