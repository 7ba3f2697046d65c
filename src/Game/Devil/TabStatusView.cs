/*
 * Fills the status tab. Five sub-views (status, resist, exp, power and AI type) are created under
 * their roots on the first Setup and updated in place on later calls, and the level, max level and
 * HP texts are set. A null result from Context.FindDevil for the devil's id stops Setup after the
 * tab is enabled, so earlier content stays. Off stops input and plays the exit animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Http.Devil;

namespace Peltevex.Game.Devil
{
    public class TabStatusView : MonoBehaviour
    {
        [SerializeField] private Transform trsStatusRoot;
        [SerializeField] private Transform trsResistRoot;
        [SerializeField] private Transform trsExpRoot;
        [SerializeField] private Transform trsPowerRoot;
        [SerializeField] private Transform trsAiTypeRoot;
        [SerializeField] private Text txtHp;
        [SerializeField] private Text txtHpBonus;
        [SerializeField] private Text txtLvLabel;
        [SerializeField] private Text txtLv;
        [SerializeField] private Text txtLvMax;
        [SerializeField] private Animator anim;
        [SerializeField] private EventReceiver eventReceiver;
        [SerializeField] private CanvasGroup cvsg;
        /// <summary>
        /// Built lazily; null means no Setup call has reached this point yet.
        /// </summary>
        private StatusView statusView;
        private ResistView resistView;
        private ExpView expView;
        private PowerView powerView;
        private AiTypeView aiTypeView;
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 表示開始する
        /// </summary>
        /// <param name="devils">表示するデビルデータ配列 [0]は仲魔</param>
        /// <param name="idx">表示するデビルデータ配列のインデックス</param>
        public void Setup(SCDevil[] devils, int idx)
        {
            this.gameObject.SetActive(true);
            cvsg.blocksRaycasts = true;
            // idx must lie within devils, and the entry is read without a null check.
            SCDevil devil = devils[idx];

            SCBD bd = Context.FindDevil(devil.id);

            if (bd == null)
            {
                return;
            }

            if (this.statusView == null)
            {
                this.statusView = StatusView.Create(devil, this.trsStatusRoot);
            }
            else
            {
                // Only the status and resist views are restarted when reused.
                this.statusView.Refresh(devil);
                this.statusView.Restart();
            }

            if (this.resistView == null)
            {
                this.resistView = ResistView.Create(devil, this.trsResistRoot, 0);
            }
            else
            {
                // The 0 passed here matches the 0 given to Create above, so a rebuilt view and a
                // reused one get the same argument.
                this.resistView.Setup(devil, 0);
                this.resistView.Restart();
            }

            if (this.expView == null)
            {
                this.expView = ExpView.Create(devil, this.trsExpRoot);
            }
            else
            {
                this.expView.Setup(devil);
            }

            if (this.powerView == null)
            {
                this.powerView = PowerView.Create(devil, this.trsPowerRoot, true);
            }
            else
            {
                this.powerView.Setup(devil, true);
            }

            if (this.aiTypeView == null)
            {
                // The AI type view is fed from bd.ai_type, the looked-up entry, and not from the
                // devil itself.
                this.aiTypeView = AiTypeView.Create(bd.ai_type, this.trsAiTypeRoot);
            }
            else
            {
                this.aiTypeView.Setup(bd.ai_type);
            }

            txtLv.text = devil.lv.ToString();
            // The label takes the same color as the level number.
            txtLv.color = Model.GetLevelColor(devil.lv, devil.rarity);
            txtLvLabel.color = txtLv.color;
            // For example, a max level of 80 gives "/80".
            txtLvMax.text = "/" + Context.GetDevilMaxLevel(devil.rarity);

            txtHp.text = devil.hp.ToString();

            // A zero bonus hides the text, because the format below would render zero as an empty
            // string.
            if (devil.hp_bns == 0)
            {
                txtHpBonus.gameObject.SetActive(false);
            }
            else
            {
                txtHpBonus.gameObject.SetActive(true);
                // The format "+#;-#;" gives 12 as "+12" and -5 as "-5".
                txtHpBonus.text = TALVORA.Text.Manager.GetText("game_bonus_value", devil.hp_bns.ToString("+#;-#;"));
            }

            eventReceiver.onEvent = (int _value) =>
            {
                return;
            };
            // Clears any pending "out" trigger so the entry animation is not followed by a stale
            // exit.
            anim.ResetTrigger("out");
            anim.SetTrigger("entry");
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 表示終了する
        /// </summary>
        public void Off()
        {
            // If the Animator's object is inactive in the hierarchy, only input is turned off and
            // no trigger is set.
            cvsg.blocksRaycasts = false;
            if (anim.gameObject.activeInHierarchy)
            {
                anim.ResetTrigger("entry");
                anim.SetTrigger("out");
            }
        }
    }
}
