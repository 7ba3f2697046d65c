/*
 * Plays the learn effect and then moves to a result scene. OnStart takes the View3D from the scene
 * object the learn controller publishes and creates the view. StartControl hides the fusion UI
 * canvas, wires Skip and starts LearnProc. LearnProc waits for the 3D effect and picks the learned
 * skill. It opens LearnLvResult when is_rankup is set, else LearnResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Game;

namespace Peltevex.Scenes.Learn.DoLearn
{
    public class Control : MonoBehaviour
    {
        public SCDevil resultDevil;
        public string greeting;

        private Scene scene_;

        // Model
        public Model model_;

        // View
        private View view_;
        private Buildup.View3D view3D_;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                // Learn.Control.OnStart must have run first so that SceneObject is set.
                Transform t = Learn.Control.SceneObject;
                view3D_ = t.GetComponent<Buildup.View3D>();

                view_ = View.Create(model_.base_devil.id);
            }
            else
            {
                view_.gameObject.SetActive(true);
                view_.Restart();
            }
        }

        public void OnEnd()
        {
            view_.End();
            view_.gameObject.SetActive(false);
        }

        private void OnClickSkip()
        {
            view3D_.SkipLearn();
            // Dropping the skip handler after the first press keeps Skip from firing again.
            StopControl();
        }

        public void StartControl()
        {
            view_.onClickSkip = OnClickSkip;

            GameObject obj = GameObject.FindWithTag("fusion_ui");
            if (obj != null)
            {
                Canvas o = obj.GetComponent<Canvas>();
                o.enabled = false;
            }

            StartCoroutine(LearnProc());
        }

        private IEnumerator LearnProc() 
        {
            // Waits for the View3D learn coroutine before building the result.
            yield return view3D_.Learn(model_.base_devil);

            // 終了
            StopControl();

            // 獲得したスキルのレベルアップ後の情報は、ここで取得する(紋章演出があるため).
            SCSkill skill;

            // tutorialはserverからのリターンがなく、送っているnew SCSkill()をresult_devilに代入しているので
            // 別途、獲得スキル作る
            if (model_.isTutorial)
            {
                skill = new SCSkill();
                skill.id = model_.learn_skill.id;
                skill.lv = 1;
            }
            else
            {
                // Outside the tutorial, the learned skill is the result devil's skill with the
                // learn skill id, or null if none matches.
                skill = Array.Find(model_.result_devil.skl, (SCSkill x) => x.id == model_.learn_skill.id);
            }

            string path = string.Empty;
            if (model_.isTutorial)
            {
                // Only the tutorial passes a path, taken from the tutorial data's prefix;
                // otherwise it stays empty.
                path = model_.igt.prfx;
            }

            // LearnのLvUpかどうか判定
            if (model_.is_rankup)
            {
                scene_.OnNextScene("Learn.LearnLvResult",
                    new Learn.LearnLvResult.Argument(model_.base_devil, model_.result_devil, skill, model_.base_skill_idx, model_.isTutorial, model_.igt, path));
            }
            else
            {
                // それ以外
                scene_.OnNextScene("Learn.LearnResult",
                    new Learn.LearnResult.Argument(model_.base_devil, model_.result_devil, skill, model_.base_skill_idx, model_.isTutorial, model_.igt, path));
            }

        }

        public void StopControl()
        {
            if (view_ != null) view_.onClickSkip = null;
        }

        // Unity

        private void OnDestroy()
        {
            // Ends the 3D learn state on destroy, but only if the View3D was ever fetched.
            if (view3D_ != null)
            {
                view3D_.LearnEnd();
            }
        }

    }
}
