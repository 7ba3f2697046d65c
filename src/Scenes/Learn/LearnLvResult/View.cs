/*
 * Shows the level-up result for one learned skill. Create instantiates the prefab, and Setup plays
 * the voice line, hooks the animation event, fills the before/after levels and detail text, and
 * picks the headline. StartAnimation runs ResultDispProc, which fires the entry animation and
 * sound, waits for the animation event, then adds the message prefab, the skill icon and the close
 * button. Control sets and clears the onClickClose and onSkill handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Utility;
using static TALVORA.Ab.Manager;

namespace Peltevex.Scenes.Learn.LearnLvResult
{
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// 閉じるボタン.
        /// </summary>
        public Action onClickClose;

        /// <summary>
        /// スキルアイテム.
        /// </summary>
        public Action<SCSkill, bool> onSkill;

        /// <summary>
        /// メッセージルート.
        /// </summary>
        [SerializeField]
        private Transform trnMsgRoot;

        /// <summary>
        /// 閉じるボタンルート.
        /// </summary>
        [SerializeField]
        private Transform trnCloseRoot;

        /// <summary>
        /// シーンアニメーター.
        /// </summary>
        [SerializeField]
        private Animator sceneAnim;

        /// <summary>
        /// Any event from this receiver sets entry_done, and the event value is ignored.
        /// </summary>
        [SerializeField]
        private Peltevex.Common.Animation.EventReceiver sceneAnimEventReceiver;

        /// <summary>
        /// スキルアイコンのルート.
        /// </summary>
        [SerializeField]
        private Transform skillItemRoot;

        /// <summary>
        /// 取得したスキル名.
        /// </summary>
        [SerializeField]
        private Text txtLearn;

        /// <summary>
        /// アップ前のスキルレベル.
        /// </summary>
        [SerializeField]
        private Text txtBeforeSkillLevel;

        /// <summary>
        /// アップ後のスキルレベル.
        /// </summary>
        [SerializeField]
        private Text txtAfterSkillLevel;

        /// <summary>
        /// スキル詳細
        /// </summary>
        [SerializeField]
        private Text txtSkillDetail;

        // エントリー待ちフラグ.
        private bool entry_done;

        // スキル.
        private int skill_idx;

        /// <summary>
        /// 生成.
        /// </summary>
        public static View Create(SCDevil before, SCDevil after, SCSkill learnSkill, int skill_idx)
        {
            //シーン側のビューを指定しないといけないので指定しています
            var view = Sys.UI.Manager.Create<View>(
                "Prefabs/Learn/learn_levelup_result_ui",
                group: "learn_lv_result");

            // Setup runs before the view is returned, so the caller gets filled text.
            view.Setup(before, after, learnSkill, skill_idx);

            return view;
        }

        public void StartAnimation(SCDevil prevDevil, SCDevil resultDevil, SCSkill learnSkill, bool isLevelUp)
        {
            // Runs on this component, so destroying the view stops the sequence.
            StartCoroutine(this.ResultDispProc(prevDevil, resultDevil, learnSkill, isLevelUp));
        }


        /// <summary>
        /// セットアップ.
        /// </summary>
        private void Setup(SCDevil prevDevil, SCDevil resultDevil, SCSkill learnSkill, int skill_idx)
        {
             // セリフ再生
            Peltevex.Sys.Sound.Voice.Player.Play(Peltevex.Game.Facility.Serif.CueSheetName, Peltevex.Game.Facility.Serif.GetBuildupResultVoice(0));
            
            // エントリー終了.
            sceneAnimEventReceiver.onEvent = (int d) =>
            {
                // Once set, entry_done stays true for the life of the view.
                entry_done = true;
            };

            this.skill_idx = skill_idx;

            // Levels and detail text come from the same slot index in both devils.
            this.Initialize(prevDevil, resultDevil, skill_idx);

            {
                // レベルアップしたか.
                var before = prevDevil.skl[skill_idx].id;
                // Compares the ids in the same slot. A different id means the slot's skill was
                // replaced and gets the "learn_skill_get" text; the same id gets the
                // "learn_skill_lvup" text.
                var after = resultDevil.skl[skill_idx].id;
                if (before != after)    // スキル入替
                {
                    this.txtLearn.text = TALVORA.Text.Manager.GetText("learn_skill_get");
                }
                else
                {
                    this.txtLearn.text = TALVORA.Text.Manager.GetText("learn_skill_lvup");
                }
            }
        }

        /// <summary>
        /// OKボタン.
        /// </summary>
        void OnClickClose()
        {
            this.onClickClose();
        }

        private void Initialize(SCDevil before, SCDevil after, int sklIdx)
        {
            var beforeLv = before.skl[sklIdx].lv;
            var afterLv = after.skl[sklIdx].lv;
            // Master data is looked up by the id after learning, not the one before.
            Peltevex.Http.DevilSkill.SCBD skill = Peltevex.Common.Context.FindDevilSkill(after.skl[sklIdx].id);

            this.txtBeforeSkillLevel.text = beforeLv.ToString();
            this.txtAfterSkillLevel.text = afterLv.ToString();

            var descList = new List<string>();

            // If a skill has both active and passive data, the passive list replaces the active
            // one. Both lists are built from the level before the change.
            if (skill != null && skill.active != null)
            {
                descList = skill.active.GetLvUpDesc(beforeLv);
            }
            if (skill != null && skill.passive != null)
            {
                descList = skill.passive.GetLvUpDesc(beforeLv);
            }

            // With no description lines, txtSkillDetail keeps the text it had.
            if (descList.Count <= 0)
            {
                return;
            }

            // Joins the lines with newlines. For example, ["A", "B", "C"] becomes "A\nB\nC".
            var descText = descList[0];
            for (int i = 1; i < descList.Count; i++)
            {
                descText += System.Environment.NewLine;
                descText += descList[i];
            }

            this.txtSkillDetail.text = descText;
        }

        /// <summary>
        /// 演出.
        /// </summary>
        private IEnumerator ResultDispProc(SCDevil before, SCDevil after, SCSkill learnSkill, bool isLevelUp)
        {
            // エントリー開始.
            this.sceneAnim.SetTrigger("entry");

            // SE再生
            Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.BUP_LEARN_LVUP);

            // エントリー終了待ち.
            while (!this.entry_done)
            {
                // There is no timeout: the message, icon and close button appear only after the
                // animation event arrives.
                yield return null;
            }

            // メッセージ表示.
            this.MessageSetup(isLevelUp);

            // スキルアイコン表示.
            this.LearnSkillIconSetup(learnSkill, after);

            // 閉じるボタン.
            Peltevex.Common.UI.ButtonNext.Create(this.trnCloseRoot).onClick = () =>
            {
                this.onClickClose();
            };
        }

        /// <summary>
        /// メッセージ表示.
        /// </summary>
        private void MessageSetup(bool isLevelUp)
        {
            // Prefab名.
            var prefab_name = string.Empty;

            // レベルアップしたか.
            if (isLevelUp)
            {
                // The prefab name decides which child path MessageSetup looks up below.
                prefab_name = "Prefabs/Learn/msg_skill_lvup";
            }
            else
            {
                prefab_name = "Prefabs/Learn/msg_skill_learn";
            }

            // The message is created under trnMsgRoot in the "learn_result" group.
            var go = Sys.UI.Manager.Create(prefab_name, this.trnMsgRoot, group: "learn_result");

            go.GetComponentInChildren<Animator>().SetTrigger("entry");
            if (isLevelUp)
            {
                // The lookup is by child path under trnMsgRoot, so the created object must be
                // named msg_skill_lvup and contain base/txt_lvup.
                var txtGet = this.trnMsgRoot.transform.Find("msg_skill_lvup/base/txt_lvup").GetComponent<Text>();

                txtGet.text = TALVORA.Text.Manager.GetText("learn_level_up");
            }
            else
            {
                // The same requirement applies here with the msg_skill_learn/base/txt_learn path.
                var txtGet = this.trnMsgRoot.transform.Find("msg_skill_learn/base/txt_learn").GetComponent<Text>();
                
                txtGet.text = TALVORA.Text.Manager.GetText("learn_complete");
            }
        }

        /// <summary>
        /// スキルアイコン一括表示.
        /// </summary>
        private void LearnSkillIconSetup(SCSkill learnSkill, SCDevil devil)
        {
            // アムルタート技チェック.
            bool is_awk_view = false;
            // The awake flag comes from the devil's master data entry with the learned id. It is
            // false if the devil or the entry is not found.
            var src = Peltevex.Common.Context.FindDevil(devil.id);
            if ( src != null )
            {
                var awk_skill = System.Array.Find(src.skl, T=>T.id == learnSkill.id);
                is_awk_view = awk_skill != null ? awk_skill.is_awake : false;
            }

            // アイコン設定.
            var icon = SkillItemView.Create(learnSkill, null, skill_idx, false, false, false, is_awk_view, skillItemRoot, "entry");
            // Tap and long press share one handler. It ignores the index and reports the learned
            // skill with the icon's awake flag.
            icon.onClick = icon.onLongPress = (int _idx, bool is_awk) =>
            {
                if (this.onSkill != null)
                {
                    this.onSkill(learnSkill, is_awk);
                }
            };
        }
    }
}
