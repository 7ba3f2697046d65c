/*
 * Shows the skill learn result with the devil's whole skill row. Create builds the prefab and
 * Setup plays the voice, hooks the animation event and sets the headline. ResultDispProc then
 * fires the entry animation, sound and the effect on the learned slot, waits for the animation
 * event, and adds the message, one icon per skill, the learned skill icon and the close button.
 * The onClickClose and onSkill handlers come from Control.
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

namespace Peltevex.Scenes.Learn.LearnResult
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
        public Action<SCSkill> onSkill;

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
        /// Any animation event from this receiver marks the entry as done.
        /// </summary>
        [SerializeField]
        private Peltevex.Common.Animation.EventReceiver sceneAnimEventReceiver;

        /// <summary>
        /// スキルアイコンのルート.
        /// </summary>
        [SerializeField]
        private Transform skillItemRoot;

        /// <summary>
        /// スキルのルート.
        /// </summary>
        [SerializeField]
        private Transform[] skillRoots = null;

        /// <summary>
        /// スキルへのエフェクトのルート.
        /// </summary>
        [SerializeField]
        private Transform[] effectSkillRoots = null;

        /// <summary>
        /// スキルエフェクト.
        /// </summary>
        [SerializeField]
        private Animator[] iconEffectAnims = null;

        /// <summary>
        /// アムルタート技以外のアイコンを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject[] goSkills = null;

        /// <summary>
        /// 習得したスキルのアイコンを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject[] goLearnSkills = null;

        /// <summary>
        /// 取得したスキル名.
        /// </summary>
        [SerializeField]
        private Text txtLearn;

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
                "Prefabs/Learn/learn_result_ui",
                group: "learn_result");

            // Setup runs inside Create, so the headline is set before the view is returned.
            view.Setup(before, after, learnSkill, skill_idx);

            return view;
        }

        public void StartAnimation(SCDevil prevDevil, SCDevil resultDevil, SCSkill learnSkill, bool isLevelUp)
        {
            // The sequence runs as a coroutine on this view.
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
                // entry_done is never cleared after this.
                entry_done = true;
            };

            this.skill_idx = skill_idx;

            {
                // レベルアップしたか.
                var before = prevDevil.skl[skill_idx].id;
                // Same slot, before and after. A changed id picks "learn_skill_get", and an
                // unchanged id picks "learn_skill_lvup".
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

        /// <summary>
        /// 演出.
        /// </summary>
        private IEnumerator ResultDispProc(SCDevil before, SCDevil after, SCSkill learnSkill, bool isLevelUp)
        {
            // エントリー開始.
            this.sceneAnim.SetTrigger("entry");

            // SE再生
            Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.BUP_LEARN_LVUP);

            // スキルエフェクト.
            for (int i = 0; i < this.iconEffectAnims.Length; i++)
            {
                // Fires the effect for each slot whose skill Equals the learned one. The loop runs
                // iconEffectAnims.Length times, so after.skl needs at least that many entries.
                if (after.skl[i].Equals(learnSkill))
                {
                    iconEffectAnims[i].SetTrigger("entry");
                }
            }

            // エントリー終了待ち.
            while (!this.entry_done)
            {
                // Waits frame by frame with no timeout until the animation event sets entry_done.
                yield return null;
            }

            // メッセージ表示.
            this.MessageSetup(isLevelUp);

            // スキルアイコン表示.
            this.SkillIconSetup(after, after.skl, learnSkill);

            // The learned skill also gets its own icon under skillItemRoot at skill_idx.
            this.LearnSkillIconSetup(learnSkill);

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
            var prefab_name = "Prefabs/Learn/msg_skill_learn";

            // レベルアップしたか.
            if (isLevelUp)
            {
                prefab_name = "Prefabs/Learn/msg_skill_lvup";
            }

            // The message is created under trnMsgRoot, in the same group that LearnResult.Scene
            // clears.
            var go = Sys.UI.Manager.Create(prefab_name, this.trnMsgRoot, group: "learn_result");

            go.GetComponentInChildren<Animator>().SetTrigger("entry");
            if (isLevelUp)
            {
                // The path lookup requires the created object to be named msg_skill_lvup, with
                // base/txt_lvup below it.
                var txtGet = this.trnMsgRoot.transform.Find("msg_skill_lvup/base/txt_lvup").GetComponent<Text>();

                txtGet.text = TALVORA.Text.Manager.GetText("learn_level_up");
            }
            else
            {
                // Likewise, this needs msg_skill_learn with base/txt_learn.
                var txtGet = this.trnMsgRoot.transform.Find("msg_skill_learn/base/txt_learn").GetComponent<Text>();
                
                txtGet.text = TALVORA.Text.Manager.GetText("learn_complete");
            }
        }

        /// <summary>
        /// スキルアイコン一括表示.
        /// </summary>
        private void LearnSkillIconSetup(SCSkill learnSkill)
        {
            // The learned skill icon is made with every flag false.
            var icon = SkillItemView.Create(learnSkill, null, skill_idx, false, false, false, false, skillItemRoot, "entry");
            // Tap and long press both report the learned skill. Control ignores it if it is null
            // or has id 0.
            icon.onClick = icon.onLongPress = (int _idx, bool is_awk) =>
            {
                if (this.onSkill != null)
                {
                    this.onSkill(learnSkill);
                }
            };

        }

        /// <summary>
        /// スキルアイコン一括表示.
        /// </summary>
        private void SkillIconSetup(SCDevil devil, SCSkill[] skills, SCSkill learn)
        {
            // Master data for this devil. It must be found, and its skl must have at least as many
            // entries as skills, because both are indexed by slot i.
            var src = Peltevex.Common.Context.FindDevil(devil.id);

            for (int i = 0; i < skills.Length; ++i)
            {
                // is_awk is true when the master slot is an awake skill and the devil itself is
                // not awakened.
                var is_learn_only = src.skl[i].id == src.skl_learn_only;
                var is_awk = src.skl[i].is_awake && !devil.is_awk;
                SkillItemView icon = null;
                if (learn.Equals(skills[i]))
                {
                    // The learned slot swaps to its learned object and puts its icon under the
                    // effect root. Other slots use the normal object and root.
                    goSkills[i].SetActive(false);
                    goLearnSkills[i].SetActive(true);
                    icon = SkillItemView.Create(skills[i], null, i, is_awk, src.skl[i].is_learn, is_learn_only, src.skl[i].is_awake, effectSkillRoots[i], "entry");

                }
                else
                {
                    goLearnSkills[i].SetActive(false);
                    goSkills[i].SetActive(true);
                    icon = SkillItemView.Create(skills[i], null, i, is_awk, src.skl[i].is_learn, is_learn_only, src.skl[i].is_awake, skillRoots[i], "entry");
                }


                // The handler indexes skills with the index the icon reports. The icon was created
                // with i, so a tap on slot i reports skills[i].
                icon.onClick = icon.onLongPress = (int _idx, bool _is_awk) =>
                {
                    if (this.onSkill != null)
                    {
                        this.onSkill(skills[_idx]);
                    }
                };

            }
        }
    }
}
