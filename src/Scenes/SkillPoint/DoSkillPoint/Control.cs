/*
 * Plays the skill point animation for the base devil and then moves to the SkillPointResult scene.
 * OnStart takes the View3D from the scene object stored by the list scene's Control, so that scene
 * must have started first. StartControl hides the fusion_ui canvas and starts PointProc. PointProc
 * waits for View3D.SkillPoint, then passes the base and result devils and the tutorial data on. A
 * skip button forwards to View3D, and OnDestroy ends the View3D learn state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Buildup;

namespace Peltevex.Scenes.SkillPoint.DoSkillPoint
{
    public class Control : MonoBehaviour
    {
        private enum State
        {
            None,
            Init,
            Wait,
            Term,
        }

        Scene scene_;

        public SCDevil resultDevil = null;
        public Model model_;
        private View view_;

        private TALVORA.Common.Mode mode_;

        private View3D view3D_ = null;

        public string greeting;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                Transform t = Peltevex.Scenes.SkillPoint.Control.SceneObject;
                view3D_ = t.GetComponent<View3D>();

                view_ = View.Create(model_.base_devil.id);

                // Update drives mode_ every frame; Awake starts it at None, and the first start
                // moves it to Wait.
                mode_.set(State.Wait);
            }
            else
            {
                view_.gameObject.SetActive(true);
                view_.Restart();
            }
        }

        private void OnClickSkip()
        {
            view3D_.SkipLearn();

            // Clearing the skip handler makes any further skip taps do nothing.
            StopControl();
        }

        public void StartControl()
        {
            view_.onClickSkip = OnClickSkip;

            var go = GameObject.FindWithTag("fusion_ui");
            if (go != null)
            {
                var canvas = go.GetComponent<Canvas>();
                canvas.enabled = false;
            }
            
            StartCoroutine(PointProc());
        }

        private IEnumerator PointProc()
        {
            // Waits for whatever View3D.SkillPoint returns before clearing skip and changing
            // scene.
            yield return view3D_.SkillPoint(model_.base_devil);

            StopControl();
            
            scene_.OnNextScene("SkillPoint.SkillPointResult", new Peltevex.Scenes.SkillPoint.SkillPointResult.Argument(model_.base_devil, model_.result_devil,
                model_.isTutorial, model_.igt, model_.tutorialPrefix));
        }

        public void StopControl()
        {
            if (view_ != null)
            {
                view_.onClickSkip = null;
            }
        }
        
        public void OnEnd()
        {
            view_.End();
            // The view is deactivated, not destroyed; a later OnStart reactivates it and calls
            // Restart.
            view_.gameObject.SetActive(false);
        }

        #region INTERNAL

        private void Init_Init()
        {
        }

        private void Wait_Init()
        {
        }

        private void Wait_Proc()
        {
        }

        private void Term_Init()
        {
            mode_.set(State.None);
        }

        private void Awake()
        {
            mode_ = TALVORA.Common.Mode.create<State>(this);
            mode_.set(State.None);
        }

        private void Start()
        {
        }

        private void Update()
        {
            mode_.proc();
        }

        private void OnDestroy()
        {
            
            if (view3D_ != null)
            {
                // Ends the View3D learn state when this control is destroyed, if a View3D was
                // found.
                view3D_.LearnEnd();
            }
        }

        #endregion
    }
}
