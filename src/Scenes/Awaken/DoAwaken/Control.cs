/*
 * Plays the awakening animation after the awaken request. On the first start it takes the View3D
 * from the scene object stored by the awaken list screen and creates the skip UI. StartControl
 * then hides the fusion UI canvas and runs AwakenProc. When the View3D animation finishes,
 * controls are detached and the result scene opens with the original devil, the server's result
 * devil and status, and the awake skills. A skip tap only asks View3D to skip and detaches
 * controls; the scene change still comes from AwakenProc.
 */
using Ionic.Zlib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uGUI = TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Sys;
using Peltevex.Utility.MVC;
using Peltevex.Game.Chat;
using Peltevex.Sys.UI;
using Peltevex.Http.Tutorial;
using Peltevex.Game.Tutorial;
using Peltevex.Scenes.Buildup;
using TALVORA.Ab;

namespace Peltevex.Scenes.Awaken.DoAwaken
{
    /// <summary>
    /// Carries the devil to awaken, whether a scroll is used, and the tutorial state into this
    /// step; Scene receives it in ReceiveArgument.
    /// </summary>
    public class Argument
    {
        public SCDevil devil;
        public bool useScroll;
        public bool isTutorial;
        public SCInGameTutorial igt;

        public Argument(SCDevil devil, bool useScroll, bool isTutorial, SCInGameTutorial igt)
        {
            this.devil = devil;
            this.useScroll = useScroll;
            this.isTutorial = isTutorial;
            this.igt = igt;
        }
    }
    public class Control : MonoBehaviour
    {
        public SCDevil resultDevil;
        public string greeting;

        //API通信
        private Scene scene_;

        //View
        private View view_;
        private View3D view3D_;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                var sceneObject_ = Awaken.Control.SceneObject;
                // Relies on Awaken.Control.SceneObject having been set by the awaken list's
                // OnStart.
                view3D_ = sceneObject_.GetComponent<View3D>();

                view_ = View.Create(scene_.argument.devil.id);
            }
            else
            {
                view_.GetComponent<Canvas>().enabled = true;
                view_.Restart();
            }

        }

        // オーバーライド ==================================================

        // Controlのオーバーライド

        public void StartControl()
        {
            view_.onClickSkip = OnClickSkip;

            // UI left in the awaken_release_skill group is cleared before the animation starts.
            uGUI.Manager.ClearGroup("awaken_release_skill");

            var obj = GameObject.FindWithTag("fusion_ui");
            if (obj != null)
            {
                var cav = obj.GetComponent<Canvas>();
                cav.enabled = false;
            }
            StartCoroutine(AwakenProc());
        }

        public void StopControl()
        {
            if (view_ != null)
            {
                view_.onClickSkip = null;
            }
        }

        // シーンオーバーライド
        public void OnEnd()
        {
            view_.End();
            view_.gameObject.SetActive(false);
        }

        // プライベート

        // 覚醒演出メイン
        private IEnumerator AwakenProc()
        {
            yield return view3D_.Awaken(scene_.argument.devil);

            StopControl();

            NextScene();
        }

        // シーン遷移
        private void NextScene()
        {
            // Awake skills come from the argument devil, not from result_devil, so the list
            // reflects the devil as it was passed in.
            scene_.OnNextScene("Awaken.AwakenResult",
                new AwakenResult.Argument(scene_.argument.devil, scene_.awakenResult.result_devil
                                        , scene_.awakenResult.devil_status
                                        , Model.GetAwakeSkills(scene_.argument.devil)
                                        , scene_.argument.isTutorial, scene_.argument.igt
                                        , scene_.argument.useScroll));
        }

        // イベントハンドラ
        private void OnClickSkip()
        {
            view3D_.SkipAwaken();

            StopControl();
        }

        /// <summary>
        /// AwakenEnd runs on destroy whenever view3D_ was obtained, whether the animation completed
        /// or was skipped.
        /// </summary>
        private void OnDestroy()
        {
            if (view3D_ != null)
            {
                view3D_.AwakenEnd();
            }

        }

    }

}
