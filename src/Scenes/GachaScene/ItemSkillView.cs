/*
 * Builds one gacha result tile for a skill and relays its input and animation events. Create picks
 * the prefab by the awaken flag and instantiates it, then Setup creates a nested SkillItemView
 * under the premium-model transform. Setup also wires that view's click and long press to onSkill
 * and the animator event receiver to onAnimFinish. SetEntry, SkipOn and SkipOff drive this tile's
 * animator and pass the same call to the nested view when it exists.
 */
namespace Peltevex.Scenes.GachaScene
{
    using System;
    using TALVORA.uGUI;
    using UnityEngine;
    using Peltevex.Common.Animation;
    using Peltevex.Game.Devil;
    using Peltevex.Http.Devil;
    using Peltevex.Http.DevilSkill;
    using SCBD = Peltevex.Http.Devil.SCBD;
    using Peltevex.Sys.UI;

    public class ItemSkillView : MonoBehaviour
    {
        /// <summary>
        /// Called with the skill given to Setup and the index reported by the nested view; click
        /// and long press both fire it, so a subscriber cannot tell them apart.
        /// </summary>
        public Action<SCSkill, int> onSkill;
        /// <summary>
        /// Receives the int payload of each event raised by animEvent.
        /// </summary>
        public Action<int> onAnimFinish;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private EventReceiver animEvent;

        [SerializeField]
        private Transform trs_premium_model_skill;

        private SkillItemView skillItemView;

        /// <summary>
        /// An awaken value of true loads "gacha_result_item" and false loads
        /// "gacha_result_learn_item"; the same flag reaches Setup as is_awk_, after isLock, so the
        /// argument order differs from this signature.
        /// </summary>
        public static ItemSkillView Create(SCBD dbd, SCSkill skl, int skill_idx, bool awaken, Transform parent, bool isLock)
        {
            string path = "Prefabs/GachaScene/";
            path += awaken ? "gacha_result_item" : "gacha_result_learn_item";

            ItemSkillView view = Peltevex.Sys.UI.Manager.Create<ItemSkillView>(path, parent, null, null, Layer.UI);
            view.Setup(dbd, skl, skill_idx, isLock, awaken);
            return view;
        }

        public void SetEntry()
        {
            this.anim.SetTrigger("entry");
            if (this.skillItemView != null)
            {
                this.skillItemView.SetEntry();
            }
        }

        public void SkipOn()
        {
            // At speed 1000 the current animation finishes almost at once; SkipOff restores normal
            // speed 1.
            this.anim.speed = 1000f;
            if (this.skillItemView != null)
            {
                this.skillItemView.Skip(true);
            }
        }

        public void SkipOff()
        {
            this.anim.speed = 1f;
            if (this.skillItemView != null)
            {
                this.skillItemView.Skip(false);
            }
        }

        private void Setup(SCBD dbd, SCSkill skl, int skill_idx, bool isLock, bool is_awk_)
        {
            // True only when the skill's id equals the learn-only skill id on dbd.
            bool isLearnOnly = (dbd.skl_learn_only == skl.id);
            // dbd.skl is indexed by skill_idx, so skill_idx must be a valid index into it.
            this.skillItemView = SkillItemView.Create(skl, null, skill_idx, isLock, dbd.skl[skill_idx].is_learn, isLearnOnly, is_awk_, trs_premium_model_skill);

            if (isLock)
            {
                this.skillItemView.SetLockLight();
            }

            // Both handlers ignore the is_awk argument and report the skl captured from this Setup
            // call.
            this.skillItemView.onLongPress = (__idx, is_awk) =>
            {
                if (this.onSkill != null)
                {
                    this.onSkill(skl, __idx);
                }
            };
            this.skillItemView.onClick = (__idx, is_awk) =>
            {
                if (this.onSkill != null)
                {
                    this.onSkill(skl, __idx);
                }
            };
            // Assignment replaces any handler already set on the receiver.
            this.animEvent.onEvent = (d) =>
            {
                if (this.onAnimFinish != null)
                {
                    this.onAnimFinish(d);
                }
            };
        }
    }
}
