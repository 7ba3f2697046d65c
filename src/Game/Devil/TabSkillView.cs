/*
 * Builds the skill tab: one SkillItemView per skill slot transform, awakening-item views up to the
 * number of item transforms, and the devil's point text. Each Setup call destroys the previous
 * call's views and recreates them. Slot flags combine the devil's own skl with the skl of the
 * entry Context.FindDevil returns for its id. Taps go out through onSkill and onItem, and Off
 * stops input and plays the exit animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Game.Prize;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Prize;

namespace Peltevex.Game.Devil
{
    public class TabSkillView : MonoBehaviour
    {
        public Action<SCSkill, bool> onSkill;
        public Action<SCPrize> onItem;

        [SerializeField] private Transform[] trsSkillArray;
        [SerializeField] private Transform[] trsItemArray;
        [SerializeField] private Text txtPoint;
        [SerializeField] private Animator anim;
        [SerializeField] private EventReceiver eventReceiver;
        [SerializeField] private CanvasGroup cvsg;
        /// <summary>
        /// Holds the last Setup call's views so that the next call can destroy them.
        /// </summary>
        private SkillItemView[] skillItemViewArray;
        private Prize.View[] awakeItemViewArray;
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
            // Old views are destroyed before the lookup, so a missing entry leaves the tab with no
            // views and an unchanged point text.
            if (skillItemViewArray != null)
            {
                for (int i = 0; i < skillItemViewArray.Length; i++)
                {
                    UnityEngine.Object.Destroy(skillItemViewArray[i].gameObject);
                    skillItemViewArray[i] = null;
                }
                skillItemViewArray = null;
            }
            if (awakeItemViewArray != null)
            {
                for (int i = 0; i < awakeItemViewArray.Length; i++)
                {
                    UnityEngine.Object.Destroy(awakeItemViewArray[i].gameObject);
                    awakeItemViewArray[i] = null;
                }
                awakeItemViewArray = null;
            }

            SCDevil devil = devils[idx];

            Http.Devil.SCBD bd = Context.FindDevil(devil.id);

            if (bd == null)
            {
                return;
            }

            this.txtPoint.text = devil.spt.ToString();

            // One view per slot transform whatever the skill count. A slot beyond either skl array
            // gets a null skill and all flags false.
            this.skillItemViewArray = new SkillItemView[this.trsSkillArray.Length];

            for (int i = 0; i < this.trsSkillArray.Length; i++)
            {
                SCSkill skill = null;
                bool isAwakeReleaseEnable = false;
                bool isLearn = false;
                bool isSlotReleaseEnable = false;
                bool isLearnOnly = false;

                // Both lengths are checked because the devil's skl and bd.skl may differ in
                // length.
                if (i < devil.skl.Length && i < bd.skl.Length)
                {
                    skill = devil.skl[i];
                    // Awakening release is offered when the slot is marked is_awake and the
                    // devil's is_awk is false.
                    isAwakeReleaseEnable = bd.skl[i].is_awake && false == devil.is_awk;
                    // The slot is visible if it is learnable or the devil already has a skill with
                    // a non-zero id there. A view is still created for a hidden slot.
                    isLearn = bd.skl[i].is_learn || (skill != null && skill.id != 0);
                    isSlotReleaseEnable = bd.skl[i].is_learn;
                    isLearnOnly = bd.skl[i].id == bd.skl_learn_only;
                }

                this.trsSkillArray[i].gameObject.SetActive(isLearn);
                // bd.skl[i] is read only where bd.skl reaches index i.
                this.skillItemViewArray[i] = SkillItemView.Create(skill, null, i, isAwakeReleaseEnable, isSlotReleaseEnable, isLearnOnly, i < bd.skl.Length && bd.skl[i].is_awake,
                    this.trsSkillArray[i], "entry", true);
                // skill is declared inside the loop body, so each handler reports its own slot's
                // skill. The _idx argument is ignored.
                this.skillItemViewArray[i].onLongPress = this.skillItemViewArray[i].onClick
                    = (int _idx, bool is_awk) => {
                        if( this.onSkill != null ){
                            this.onSkill(skill, is_awk);
                        }
                        return;
                    };
            }

            if (bd.awake_items != null)
            {
                // The smaller of the two counts; for example, 4 awakening items and 3 transforms
                // give 3 views.
                int item_num = bd.awake_items.Length < this.trsItemArray.Length ? bd.awake_items.Length : this.trsItemArray.Length;
                this.awakeItemViewArray = new Prize.View[item_num];
                var tempPrizeArray = new SCPrize[item_num];
                for (int i = 0; i < item_num; i++)
                {
                    tempPrizeArray[i] = new SCPrize();
                    tempPrizeArray[i].id = bd.awake_items[i].id;
                    // Every awakening item is shown with type 2 and with the id and num from
                    // bd.awake_items.
                    tempPrizeArray[i].type = 2;
                    tempPrizeArray[i].num = bd.awake_items[i].num;

                    this.awakeItemViewArray[i] = Prize.View.Create(tempPrizeArray[i], this.trsItemArray[i],
                        null, true, false, true, -1, false, String.Empty);
                    this.awakeItemViewArray[i].onLongPress = this.awakeItemViewArray[i].onClick
                        = (SCPrize prize) => {
                            if( this.onItem != null ){
                                this.onItem(prize);
                            }
                            return;
                        };
                }
            }

            // Replaces any earlier handler with one that ignores the event.
            eventReceiver.onEvent = (int _value) => {
                return;
            };
            // Clears an "out" trigger still pending from Off before the entry is triggered.
            anim.ResetTrigger("out");
            anim.SetTrigger("entry");
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 表示終了する
        /// </summary>
        public void Off()
        {
            // If the Animator's object is inactive in the hierarchy, only input is turned off.
            cvsg.blocksRaycasts = false;
            if (anim.gameObject.activeInHierarchy)
            {
                anim.ResetTrigger("entry");
                anim.SetTrigger("out");
            }
        }
        //--------------------------------------------------------------------------------
    }
}
