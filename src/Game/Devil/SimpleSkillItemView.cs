/*
 * Builds and fills one skill cell for a devil's skill list. Create picks a prefab variant from the
 * skill's base data and the pvp/change flags: unknown, active, passive or empty. It instantiates
 * that prefab under the given root, then calls Setup, which fills the cell's widgets: name, cost,
 * icon, target icon, use limit, lock and learn markers. Taps and long presses on the cell's
 * LongPressEvent are forwarded to the public onClick and onLongPress actions with the skill.
 * goLock, txtEmpty, goLearn and goMP_less are null-checked before use, so a prefab variant may
 * leave them unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Devil
{
    public class SimpleSkillItemView : MonoBehaviour
    {
        #region Delegate

        /// <summary>
        /// Invoked with the skill when the cell is tapped. It is wired in Setup only when base data
        /// exists and the cell is not unknown, so unknown and unregistered cells never raise it.
        /// </summary>
        public System.Action<Peltevex.Http.DevilSkill.SCSkill> onClick = null;
        public System.Action<Peltevex.Http.DevilSkill.SCSkill> onLongPress = null;

        #endregion

        #region Serialize Fields

        [SerializeField] private Animator anim = null;
        [SerializeField] Text txtName = null;                    // スキル名
        [SerializeField] Text txtHPCostType = null;              // HP消費タイプ
        [SerializeField] Text txtHPCost = null;                  // HP消費量
        [SerializeField] Text txtMPCostType = null;              // MP消費タイプ
        [SerializeField] Text txtMPCost = null;                  // MP消費量
        [SerializeField] Text txtUseLimit = null;                // 使用制限回数の数字
        [SerializeField] Text txtEmpty = null;                   // スキル無しの文字
        [SerializeField] GameObject goLock = null;               // ロック画像
        [SerializeField] GameObject goUseLimit = null;           // 使用制限回数オブジェクト
        [SerializeField] GameObject goUseLimit_lock = null;      // 使用制限回数ロック画像
        [SerializeField] GameObject goLearn = null;              // 交戦に覚える表示
        [SerializeField] GameObject goLearn_lock = null;              // 交戦に覚える表示（ロック）
        [SerializeField] GameObject goLearn_both = null;         // 交戦に覚える表示（両方）
        [SerializeField] GameObject goLearn_only = null;         // 交戦に覚える表示（学習専用）
        [SerializeField] RawImage rimgIcon = null;               // スキルアイコン
        [SerializeField] GameObject goMP_less = null;            // MP減少表示
        [SerializeField] Text txt_mp_less = null;                      // MP減少表示時のテキスト
        [SerializeField] Image imgTargetIcon = null;             // 対象アイコン表示Image
        [SerializeField] Sprite spr_target_single = null;        // 対象数アイコン単体
        [SerializeField] Sprite spr_target_random = null;        // 対象数アイコンランダム
        [SerializeField] Sprite spr_target_all = null;           // 対象数アイコン全体
        [SerializeField] Common.UI.LongPressEvent evt;              // このスキルの長押しイベント

        #endregion

        #region Public Func

        /// <summary>
        /// Returns null when skill is null, or when the id has no base data and is_change is false,
        /// so callers must null-check. The suffix is chosen in this order: unknown when both is_pvp
        /// and is_change are set, active when the active part has a type other than NONE, passive
        /// for any other known skill, and empty for an unregistered id with is_change.
        /// </summary>
        public static SimpleSkillItemView Create(Peltevex.Http.DevilSkill.SCSkill skill, bool is_lock, bool is_change,
            bool is_learn, bool is_no_anim, bool is_pvp, bool is_awk, Transform root)
        {
            const string BASE_PATH = "Prefabs/Devil/devil_simple_skill_";
            var path = "";

            is_no_anim = false;
            SimpleSkillItemView view = null;

            if (skill != null)
            { // スキルがあったら生成
                // sbd stays null for ids missing from base data, and Setup then skips every
                // skill-specific widget.
                var sbd = Peltevex.Common.Context.FindDevilSkill(skill.id);
                var is_unknown = is_pvp && is_change;
                if (is_unknown) { path = "unknown"; }
                else if (sbd != null)
                {
                    // A skill whose active part exists but has type NONE gets the passive prefab,
                    // yet Setup still fills it from sbd.active rather than sbd.passive, because it
                    // tests active first.
                    if (sbd.active != null && sbd.active.type != (int)Forms.SkillActiveType.NONE) { path = "active"; }
                    else { path = "passive"; }
                }
                else if (is_change) { path = "empty"; }

                // パスが作れたら生成
                if (!string.IsNullOrEmpty(path))
                {
                    view = Peltevex.Sys.UI.Manager.Create<SimpleSkillItemView>(BASE_PATH + path, root);
                    view.Setup(skill, sbd, is_lock, is_change, is_learn, is_no_anim, is_unknown, is_awk);
                }
            }

            return view;
        }

        #endregion

        #region Public Func

        /// <summary>
        /// Fires the entry trigger only while the animator is active in the hierarchy, so a call on
        /// a hidden cell does nothing. SimpleSkillView.RestartAnim replays it on every cell.
        /// </summary>
        public void PlayAnim()
        {
            if (anim != null && anim.gameObject.activeInHierarchy) { anim.SetTrigger("entry"); }
        }

        #endregion

        #region Private Func

        private void Setup(Peltevex.Http.DevilSkill.SCSkill skill, Peltevex.Http.DevilSkill.SCBD sbd,
            bool is_lock, bool is_change, bool is_learn, bool is_no_anim, bool is_unknown, bool is_awk)
        {
            // Unknown cells skip this block even when base data exists. They show only the lock,
            // the empty text and the learn markers, and get no click listeners.
            if (sbd != null && !is_unknown)
            {
                txtName.text = sbd.name; // スキル名
                if (sbd.active != null)
                {
                    var cost = sbd.active.GetCalcCost(skill);

                    if (this.goMP_less != null)
                    {
                        this.goMP_less.SetActive(is_awk);

                        if (is_awk)
                        {
                            // When the MP-less widget exists and is_awk is set, the shown cost
                            // drops by this value unless it is already 1 or lower. A cost of 5
                            // shows 4, and a cost of 1 stays 1. The reduction applies before
                            // SetupCost, whatever the cost type, including HP and percent types.
                            int val = 1;
                            this.txt_mp_less.text = TALVORA.Text.Manager.GetText("skill_less_mp", val);

                            if (cost > val)
                            {
                                cost -= val;
                            }
                        }
                    }

                    // Cost and icon are set only for non-NONE types. For NONE the cost texts and
                    // the icon keep their prefab state.
                    if (sbd.active.type != (int)Forms.SkillActiveType.NONE)
                    { // コスト設定
                        SetupCost(sbd.active.cost_type, cost);

                        // アイコン設定
                        rimgIcon.gameObject.SetActive(sbd.active.attr != 0);
                        var path = Common.Static.GetImageFilePath(Common.Static.Icon.Skill, sbd.img);
                        Common.UI.ImageLoader.Request(rimgIcon, path);
                    }

                    // Only the four listed types show a target icon; any other type, including
                    // NONE, hides it.
                    switch ((Forms.SkillActiveType)sbd.active.type)
                    {               // 対象数アイコン設定
                        case Forms.SkillActiveType.DAMAGE: // ダメージ
                        case Forms.SkillActiveType.RECOVERY:   // 回復
                        case Forms.SkillActiveType.BUFF: // 強化
                        case Forms.SkillActiveType.CURING:  // 状態回復 
                            // グループ対象タイプ内でアイコン設定
                            SetupTarget(sbd.active.target);
                            break;
                        default:                                        // スキルタイプ問わず
                            imgTargetIcon.gameObject.SetActive(false);
                            break;
                    }

                    // A limit of 0 or less hides the counter.
                    if (sbd.active.use_limit_count > 0) // 使用制限回数
                    {
                        txtUseLimit.text = sbd.active.use_limit_count.ToString();
                        goUseLimit.SetActive(true);
                    }
                    else
                    {
                        goUseLimit.SetActive(false);
                    }
                    // The lock over the use-limit counter follows is_lock even when the counter
                    // itself is hidden.
                    goUseLimit_lock.SetActive(is_lock);
                }
                else if (sbd.passive != null)
                {                                                       // パッシブスキル
                    rimgIcon.gameObject.SetActive(true);
                    var path = Common.Static.GetImageFilePath(Common.Static.Icon.Skill, sbd.img);
                    Common.UI.ImageLoader.Request(rimgIcon, path);
                }

                // イベント設定
                this.evt.onClick.AddListener(() => { if (this.onClick != null && skill != null) { this.onClick(skill); } });
                // Both listeners read the delegate when the event fires, so onClick and
                // onLongPress may be assigned after Create returns, as SimpleSkillView.SetupItem
                // does.
                this.evt.onLongPress.AddListener(() => { if (this.onLongPress != null && skill != null) { this.onLongPress(skill); } });
            }

            if (goLock != null) { goLock.SetActive(is_lock); }
            if (txtEmpty != null)
            {                                              // スキル無し
                // Unknown cells get the pvp text; every other cell gets the empty-skill text,
                // which the prefab may or may not show.
                if (is_unknown) { txtEmpty.text = TALVORA.Text.Manager.GetText("skill_pvp"); }
                else { txtEmpty.text = TALVORA.Text.Manager.GetText("skill_empty"); }
            }
            if (goLearn != null)
            {                                              // 戦闘後に覚えるスキル表示
                goLearn.SetActive(is_change || is_learn);

                // is_change wins over is_learn, so a cell with both flags shows the both marker.
                // With neither flag, goLearn is hidden and the two sub-markers keep their prefab
                // state.
                if (is_change)
                { // 戦闘時かつ、戦闘後に覚えるスキルの場合はDupバージョンを有効にする 
                    if (goLearn_both != null) { goLearn_both.SetActive(true); }
                    if (goLearn_only != null) { goLearn_only.SetActive(false); }
                }
                else if (is_learn)
                { // 戦闘後に覚えるスキルのみ
                    if (goLearn_both != null) { goLearn_both.SetActive(false); }
                    if (goLearn_only != null) { goLearn_only.SetActive(true); }
                }

                // 啓示で解放されていないスキルはロック(戦闘後に覚えるスキルとしてまだ解放されていない時は表示されてはならない)
                if (goLearn_lock != null) { goLearn_lock.SetActive(is_lock); }
            }

            // アニメーション切り替え
            if (!is_no_anim) { PlayAnim(); }
        }

        /// <summary>MP/HPのコストをセット</summary>
        private void SetupCost(int cost_type, int cost_num)
        {
            // Each case shows exactly one cost pair and disables the other. Unlisted cost types
            // share the NONE branch and hide all four texts. Percent types append "%", so a cost
            // of 20 with MP_PARCENT shows "20%".
            switch ((Forms.SkillActiveCostType)cost_type)
            {
                case Forms.SkillActiveCostType.NONE:
                default:
                    txtMPCostType.enabled = false;
                    txtMPCost.enabled = false;
                    txtHPCostType.enabled = false;
                    txtHPCost.enabled = false;
                    break;
                case Forms.SkillActiveCostType.HP_VALUE:
                    txtHPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
                    txtHPCost.text = cost_num.ToString();
                    txtHPCostType.enabled = true;
                    txtHPCost.enabled = true;

                    txtMPCostType.enabled = false;
                    txtMPCost.enabled = false;
                    break;
                case Forms.SkillActiveCostType.HP_PARCENT:
                    txtHPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
                    txtHPCost.text = cost_num.ToString() + "%";
                    txtHPCostType.enabled = true;
                    txtHPCost.enabled = true;

                    txtMPCostType.enabled = false;
                    txtMPCost.enabled = false;
                    break;
                case Forms.SkillActiveCostType.MP_VALUE:
                    txtMPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
                    txtMPCost.text = cost_num.ToString();
                    txtMPCostType.enabled = true;
                    txtMPCost.enabled = true;

                    txtHPCostType.enabled = false;
                    txtHPCost.enabled = false;
                    break;
                case Forms.SkillActiveCostType.MP_PARCENT:
                    txtMPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
                    txtMPCost.text = cost_num.ToString() + "%";
                    txtMPCostType.enabled = true;
                    txtMPCost.enabled = true;

                    txtHPCostType.enabled = false;
                    txtHPCost.enabled = false;
                    break;
            }
        }

        /// <summary> ターゲットのアイコンをセット</summary>
        private void SetupTarget(int target_type)
        { // ダメージ、回復、吸収、防御内でのアイコン設定
            // The icon is shown first and hidden again only in the default branch, so any unlisted
            // target value leaves no icon.
            imgTargetIcon.gameObject.SetActive(true);
            switch ((Forms.SkillActiveTarget)target_type)
            {
                // Single, random and all targets each share one icon.
                case Forms.SkillActiveTarget.SELF:
                case Forms.SkillActiveTarget.FRIEND_SINGLE:
                    imgTargetIcon.sprite = spr_target_single;
                    break;
                case Forms.SkillActiveTarget.FRIEND_RANDOM:
                case Forms.SkillActiveTarget.ENEMY_RANDOM:
                    imgTargetIcon.sprite = spr_target_random;
                    break;
                case Forms.SkillActiveTarget.FRIEND_ALL:
                case Forms.SkillActiveTarget.ENEMY_ALL:
                    imgTargetIcon.sprite = spr_target_all;
                    break;
                default: imgTargetIcon.gameObject.SetActive(false); break;
            }
        }

        #endregion
    }
}
