/*
 * Drives the skill learn result screen. OnStart removes the main menu, creates the view and info
 * panel once, and opens the tutorial drama if requested. StartControl wires the handlers and
 * starts the animation only the first time. StopControl clears the handlers. The close button goes
 * back to the learn scene through the owning Scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Learn.LearnResult
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Nothing shown here sets scene_ or view_ apart from the view_ creation in OnStart.
        /// </summary>
        private Scene scene_;                   // シーン.
        private View view_;                     // ビュー.

        /// <summary>
        /// Guards the result animation so it plays once, however many times StartControl runs.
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

            // OnStart can repeat. Creating the view only while view_ is null avoids duplicate UI.
            if ( this.view_ == null) {
                view_ = View.Create(
                    scene_.argument.prevDevil,
                    scene_.argument.resultDevil,
                    scene_.argument.learnSkill,
                    scene_.argument.skillIdx);

                Peltevex.Common.UI.InfoView.Create(
                    TALVORA.Text.Manager.GetText("learn_result_msg"),
                    group: "learn_result");
            }


            // チュートリアル開始
            if ( scene_.argument.isTutorial ) {
                int idx = 0;
                // The tutorial drama uses the "013" key. Its callback passes 0 whatever is_skip
                // holds.
                Peltevex.Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "013",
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
            this.view_.onSkill = (SCSkill skill)=>
            {
                // A null skill or id 0 opens nothing. Otherwise DevilSkillSimple opens with the
                // awake flag fixed to false.
                if ( skill == null || skill.id == 0){
                    return;
                }
                scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, false));
            };

            // Only the first StartControl starts the animation. Later calls just rewire the
            // handlers.
            if ( !this.isAnimated ) {
                // レベルアップしたか.
                var isLvUp = isLevelUp(scene_.argument.prevDevil, scene_.argument.learnSkill);

                // 演出開始.
                this.view_.StartAnimation(
                    scene_.argument.prevDevil,
                    scene_.argument.resultDevil,
                    scene_.argument.learnSkill,
                    isLvUp);

                isAnimated = true;
            }

        }

        /// <summary>
        /// コントロール終了.
        /// </summary>
        public void StopControl() {
            // While control is stopped the view has no handlers.
            this.view_.onClickClose = null;
            this.view_.onSkill = null;
        }

        /// <summary>
        /// 終了.
        /// </summary>
        public void OnEnd() {

        }

        private bool isLevelUp(SCDevil before, SCSkill learn) {
            // True when the devil already owned a skill with this id, which means a level up
            // rather than a new skill. For example, before ids {3, 7} and learned id 7 give true.
            return Array.Exists<SCSkill>(before.skl, x => x.id == learn.id);
        }


        /// <summary>
        /// チュートリアル終了
        /// </summary>
        /// <param name="idx">インデックス</param>
        void OnTutorialEnd(int idx) {
            // Ends the tutorial step. The callback closes the drama and moves to Facility.
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(
                305,
                false,
                () => {
                    ViewOnDrama.End();
                    scene_.OnNextSceneTutorial();
                });
        }

    }


}
