/*
 * Drives the skill level-up result screen. OnStart removes the main menu, creates the view and
 * info panel once, and opens the tutorial drama when needed. StartControl wires the close and
 * skill handlers and starts the result animation the first time only. StopControl clears those
 * handlers again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Learn.LearnLvResult
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Nothing shown here assigns scene_ or view_ apart from the view_ creation in OnStart.
        /// </summary>
        private Scene scene_;                   // シーン.
        private View view_;                     // ビュー.

        /// <summary>
        /// Set after the first StartControl so that the animation plays only once.
        /// </summary>
        private bool isAnimated;

        /// <summary>
        /// 初期化.
        /// </summary>
        public void OnInit() {

        }

        /// <summary>
        /// 開始.
        /// </summary>
        public void OnStart() {

            // メニュー終了.
            Peltevex.Game.MainMenu.Control.Remove();

            // OnStart can run more than once. The null check keeps a single view and info panel.
            if (this.view_ == null) {
                view_ = View.Create(
                    scene_.argument.prevDevil,
                    scene_.argument.resultDevil,
                    scene_.argument.learnSkill,
                    scene_.argument.skillIdx);

                Peltevex.Common.UI.InfoView.Create(
                    TALVORA.Text.Manager.GetText("learn_result_msg"),
                    group: "learn_lv_result");
            }

            // チュートリアル開始
            if ( scene_.argument.isTutorial ) {
                int idx = 0;
                // Opens the tutorial drama with the "012" key. Its close callback always passes
                // idx 0, whether or not the drama was skipped.
                Peltevex.Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "012",
                    (bool is_skip) => {
                        this.OnTutorialEnd(idx);
                    });
            }
        }


        /// <summary>
        /// 閉じた時の挙動
        /// </summary>
        void OnClickClose()
        {
            scene_.OnLearnNextScene();
        }


        /// <summary>
        /// コントロール開始.
        /// </summary>
        public void StartControl() {

            // 閉じるボタン.
            this.view_.onClickClose = this.OnClickClose;
            // A skill tap opens DevilSkillSimple on top, passing the skill and the awake flag
            // reported by the icon.
            this.view_.onSkill = (SCSkill skill, bool is_awk) =>
            {
                this.scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk));
            };

            // Because of the flag, repeated StartControl calls only rewire the handlers and do not
            // replay the animation.
            if (!this.isAnimated)
            {
                // レベルアップしたか.
                var isLvUp = this.isLevelUp(scene_.argument.prevDevil, scene_.argument.learnSkill);

                // 演出開始.
                this.view_.StartAnimation(
                    scene_.argument.prevDevil,
                    scene_.argument.resultDevil,
                    scene_.argument.learnSkill,
                    isLvUp);
                this.isAnimated = true;
            }
        }

        /// <summary>
        /// コントロール終了.
        /// </summary>
        public void StopControl() {
            // Handlers are dropped while control is stopped; StartControl assigns them again.
            this.view_.onClickClose = null;
            this.view_.onSkill = null;
        }

        /// <summary>
        /// 終了.
        /// </summary>
        public void OnEnd() {

        }

        private bool isLevelUp(SCDevil before, SCSkill learn)
        {
            // Returns true if the devil already had a skill with the learned id. For example,
            // before ids {5, 9} with learned id 9 give true (level up), while id 12 gives false
            // (new skill). A null skl makes Array.Exists throw.
            return Array.Exists(before.skl, x => x.id == learn.id);
        }

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        /// <param name="idx">インデックス</param>
        void OnTutorialEnd(int idx) {
            // Reports the tutorial end. Its callback closes the drama and then changes to Facility
            // with no return.
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(
                318,
                false,
                () => {
                    ViewOnDrama.End();
                    scene_.OnNextSceneTutorial();
                });
        }
    }
}
