/*
 * Lays out a devil's skills as up to six SimpleSkillItemView cells, one under each transform in
 * trs_skill_root. Setup destroys any previous cells, walks the devil's skill slots alongside its
 * base data, works out each slot's lock, learn-only and awake flags, swaps in an arc skill where
 * one applies and creates the cell. Restart, SetupAwaken, RestartAnimAwaken and RefreshPVP all
 * re-run Setup, so they redraw whatever devil was last passed in. Taps and long presses on a cell
 * both reach onClickSkill with the skill and that slot's awake flag.
 */
using UnityEngine;

namespace Peltevex.Game.Devil
{
    public class SimpleSkillView : MonoBehaviour
    {
        #region Constant define

        /// <summary>
        /// Length of the cell array. Each slot index also indexes trs_skill_root directly, so both
        /// must cover every slot the loop visits.
        /// </summary>
        private const int MAX_SKILL_NUM = 6;

        #endregion

        #region Delegate

        public System.Action<Peltevex.Http.DevilSkill.SCSkill, bool> onClickSkill = null;

        #endregion

        #region Inspecter Field

        [SerializeField] private Animator anim = null;

        /// <summary>スキルを入れるオブジェクトの配列</summary>
        [SerializeField] Transform[] trs_skill_root = null;

        #endregion

        #region Private Field
        private SimpleSkillItemView[] skillView = null;
        /// <summary>
        /// Stored by Setup so that Restart and RestartAnimAwaken can redraw the same devil with the
        /// same flags.
        /// </summary>
        private Peltevex.Http.Devil.SCDevil view_devil;
        private bool init_is_no_anim;
        private bool init_is_pvp;
        #endregion

        #region Public Func

        public static SimpleSkillView Create(Transform root)
        {
            var view = Peltevex.Sys.UI.Manager.Create<SimpleSkillView>("Prefabs/Devil/devil_skill_list", root);
            return view;
        }

        public void Setup(Peltevex.Http.Devil.SCDevil devil, bool is_no_anim = false, bool is_pvp = false, bool is_force_unlock = false)
        {
            this.init_is_no_anim = is_no_anim;
            this.init_is_pvp = is_pvp;
            this.view_devil = devil;

            // 一度消す
            if (this.skillView != null) { this.ClearItem(); }

            // With a null devil the old cells are destroyed and nothing is created, so skillView
            // stays null and RestartAnim returns early.
            if (devil != null)
            {
                this.skillView = new SimpleSkillItemView[MAX_SKILL_NUM];
                var bd_devil = Common.Context.FindDevil(devil.id);
                bool is_lock = false;
                bool is_change = false;
                bool isArcChanged = false;

                if (devil.skl != null)
                {
                    // Only slots present in both the devil and its base data are drawn, so the
                    // shorter array sets the count. Unvisited entries stay null in skillView.
                    for (int idx = 0; idx < bd_devil.skl.Length && idx < devil.skl.Length; idx++)
                    {
                        var skl = new Peltevex.Http.DevilSkill.SCSkill();
                        skl.id = devil.skl[idx].id;
                        skl.lv = devil.skl[idx].lv;

                        // Awake slots stay locked until the devil is awakened. is_force_unlock,
                        // passed by SetupAwaken, unlocks them regardless.
                        is_lock = bd_devil.skl[idx].is_awake && !devil.is_awk && !is_force_unlock;

                        // Only the first awake slot whose arc lookup succeeds is replaced. Its id
                        // comes from the first arches entry whose type equals devil.arc. If no
                        // entry matches, isArcChanged stays false and the next awake slot is tried
                        // again.
                        if (!isArcChanged && bd_devil.skl[idx].is_awake && devil.arc != 0)
                        {
                            for (int i = 0; i < bd_devil.arches.Length; i++)
                            {
                                if (bd_devil.arches[i].type == devil.arc)
                                {
                                    skl.id = bd_devil.arches[i].id;
                                    isArcChanged = true;
                                    break;
                                }
                            }
                        }

                        // This compare runs after the arc swap, so a replaced id is what gets
                        // checked against skl_learn_only.
                        is_change = skl.id == bd_devil.skl_learn_only;
                        //学習可能状態としてスキルを生成する
                        this.SetupItem(idx, is_no_anim, is_pvp, skl, is_lock, is_change, bd_devil.skl[idx].is_learn, bd_devil.skl[idx].is_awake);
                    }
                }

                if (base.gameObject.activeInHierarchy && anim != null && !is_no_anim) anim.SetTrigger("entry");
            }
        }

        public void Restart()
        {
            // No is_force_unlock is passed here, so awake-slot locks again follow devil.is_awk.
            this.Setup(this.view_devil, this.init_is_no_anim, this.init_is_pvp);
        }

        public void RestartAnim()
        {
            if (this.skillView == null) { return; }

            if (base.gameObject.activeInHierarchy && anim != null) anim.SetTrigger("entry");
            for (int idx = 0; idx < this.skillView.Length; idx++)
            {
                if (this.skillView[idx] == null) { continue; }
                this.skillView[idx].PlayAnim();
            }
        }

        //覚醒時に呼び出すSetup
        public void SetupAwaken(Peltevex.Http.Devil.SCDevil devil, bool is_no_anim)
        {
            this.Setup(devil, is_no_anim, false, true);
        }

        //覚醒演出用
        public void RestartAnimAwaken(bool anim)
        {
            // The flag is inverted into is_no_anim, so passing true replays the entry animations.
            SetupAwaken(this.view_devil, !anim);
        }

        public void RefreshPVP(Peltevex.Http.Devil.SCDevil devil)
        {
            // Forces pvp mode with animation on. In pvp mode, learn-only slots are created as
            // unknown cells.
            this.Setup(devil, false, true);
        }

        public Transform SkillRoot(int idx)
        {
            return this.trs_skill_root[idx];
        }
        #endregion

        #region Private Func

        /// <summary>
        /// The lambdas capture this slot's is_awk, so both tap and long press report whether the
        /// slot is an awake slot, not anything about the devil.
        /// </summary>
        private void SetupItem(int idx, bool is_no_anim, bool is_pvp, Peltevex.Http.DevilSkill.SCSkill skl, bool is_lock, bool is_change, bool is_learn, bool is_awk)
        {
            this.skillView[idx] = Devil.SimpleSkillItemView.Create(skl, is_lock, is_change, is_learn, is_no_anim, is_pvp, is_awk, this.trs_skill_root[idx]);
            if (this.skillView[idx] != null)
            {
                this.skillView[idx].onClick = (skill) => { if (this.onClickSkill != null) { this.onClickSkill(skill, is_awk); } };
                this.skillView[idx].onLongPress = (skill) => { if (this.onClickSkill != null) { this.onClickSkill(skill, is_awk); } };
            }
        }

        /// <summary>
        /// Destroys each created cell's GameObject and drops the array, so the next Setup starts
        /// from an empty list.
        /// </summary>
        private void ClearItem()
        {
            for (int idx = 0; idx < this.skillView.Length; idx++)
            {
                if (this.skillView[idx] == null) { continue; }
                Object.Destroy(this.skillView[idx].gameObject);
            }
            this.skillView = null;
        }

        #endregion
    }
}
