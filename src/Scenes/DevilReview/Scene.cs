/*
 * Scene entry point for the devil review screen. ReceiveArgument copies the launch argument into
 * the Model and the Result, OnInitScene fetches the reviews through one Connect instance, and the
 * other lifecycle calls pass through to Control. If that fetch reports a nonzero result code, the
 * start, control, stop and end calls all return early and Control is never started. Leaving hands
 * the Result back to the previous scene, and destruction removes the background and clears the
 * devil_review UI group.
 */
using System;
using System.Collections.Generic;
using TALVORA.Scene;
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Party;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilReview {
    public class Scene : Common.Scene.Base {
        Control control_;
        Model model_;
        Result result_;
        readonly uint ProgressID_Connect = calcHash("connect");
        Connect connect = new Connect();

        #region System.Callback

        public override void OnInitScene() {
            control_.OnInit();
            // The request reads model_.devil, so ReceiveArgument must have run before this.
            Connect();
        }

        public override void OnStartScene() {
            // connect.error can be true even when a reply object arrived, because it comes only
            // from the result code.
            if (connect.error) {
                return;
            }
            control_.OnStart(connect);
        }

        public override void OnStartControl() {
            if (connect.error) {
                return;
            }
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl() {
            if (connect.error) {
                return;
            }
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene() {
            if (connect.error) {
                return;
            }
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene() {
            BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("devil_review");
        }

        public override void OnBackScene() {
            Sys.Scene.Manager.Back(result_);
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object obj = null) {
            Sys.Scene.Manager.Add(sceneId, obj);
        }

        /// <summary>
        /// arg.devil must be non-null, since its uniq is read here and its id later by Connect.
        /// </summary>
        void ReceiveArgument(string prevSceneId, Argument arg) {
            model_.devil = arg.devil;
            model_.isMainMenu = arg.isMainMenu;
            model_.mainMenuScene = arg.mainMenuScene;
            model_.isBg = arg.isBg;
            model_.isDevilSimple = arg.isDevilSimple;

            result_.uniq = arg.devil.uniq;
        }
        #endregion

        #region Private

        void Connect() {
            addProgress(ProgressID_Connect);
            // A null reply sends the player back to the title; the progress entry is marked done
            // in both cases once the callback runs.
            connect.RequestDevilReview(model_.devil.id, (DevilReviewResponse _res) => {
                if (_res != null) {
                    model_.Initialize(_res.best_comments, _res.like_comments, _res.latest_comments);
                    model_.skills = _res.skills;
                    model_.mgtms = _res.mgtms;
                    model_.igt = _res.igt;
                } else {
                    Common.Static.ReturnTitle();
                }

                setDoneProgress(ProgressID_Connect);
            });
        }
        #endregion
    }
}
