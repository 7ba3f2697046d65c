/*
 * Runs the event mission top scene. ReceiveArgument uses the previous scene to decide whether to
 * replay the entry animation and whether to request the top data. Coming back from a drama, it
 * restores the drama index and response instead. OnInitScene requests the data when needed and
 * then calls the control's init. OnStartScene lets the control either leave for the next drama or
 * build the menu. Once connect_.error or IsDrama is set, the start, control and end steps do
 * nothing further.
 */
using UnityEngine;
using Peltevex.Common.Scene;
using Http = Peltevex.Http;
using TALVORA.Http.Status;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission {
    public class Scene : Peltevex.Common.Scene.Base {
        private Control control_;
        private Model model_;
        private Result result_;
        
        // progressID.
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        // connect.
        private Connect connect_ = new Connect();
        
        /// <summary>
        /// Control.OnStart sets this to true when it leaves for a drama scene instead of building
        /// the menu.
        /// </summary>
        public bool IsDrama { get; set; }
        
        // Use this for initialization.
        public override void OnInitScene() {
            // 通信
            this.Connect();
            
            this.control_.OnInit();
        }

        public override void OnInitSceneWait() { }

        public override void OnStartScene() {
            if (this.connect_.error) return;
            
            if (IsDrama) return;     

            this.control_.OnStart();

            // OnStart may have just set IsDrama by leaving for a drama, so the music starts only
            // when the menu was built.
            if (!IsDrama) {
                Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");
            }
        }

        public override void OnStartSceneWait() { }

        public override void OnStartControl() {
            if (this.connect_.error) return;

            if (IsDrama) return;
            
            this.enableBack = true;
            this.control_.StartControl();
        }

        public override void OnStopControl() {
            if (this.connect_.error) return;

            if (IsDrama) return;
            
            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnPrepareEndScene(bool isNextAddScene) { }

        public override void OnPrepareEndSceneWait() { }

        public override void OnEndScene() {
            if (this.connect_.error) return;

            if (IsDrama) return;
            
            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene() {
            TALVORA.uGUI.Manager.ClearGroup("eventmission");
            Peltevex.Game.EventMission.BGView.Remove();
            Peltevex.Game.Chat.Control.Close();
        }

        public override void OnBackScene() {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
            if (string.IsNullOrEmpty(sceneId)) {
                Peltevex.Sys.Scene.Manager.Back(this.result_);
            }
            else {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg) {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        private void ReceiveArgument(string prevSceneId, Argument arg) {
            model_.evt_id = arg.evt_id;

            // ex. 戻ってきたときの処理
            model_.isAnimEntry = true;
            // Defaults for any other previous scene, such as a first entry: play the entry
            // animation and request the data.
            model_.isNeedRequestEventMission = true;
            switch (prevSceneId) {
            case "EventMission.Mission":
            case "EventMission.Reward":
            case "EventMission.Shop":
            case "EventMission.DramaList":
                model_.isAnimEntry = false;
                break;
            // Coming back from a drama, the argument holds the index of the next drama and the
            // response. No request is made, and Control continues the drama chain.
            case "Drama":
                model_.isAnimEntry = false;
                model_.isNeedRequestEventMission = false;
                model_.play_drama_index = arg.play_drama_index;
                model_.response = arg.response;
                break;
            default:
                break;
            }
        }

        private void Connect() {
            // With no request there is no progress entry, and the response is the one
            // ReceiveArgument restored.
            if (!model_.isNeedRequestEventMission) return;
            this.addProgress(ProgressID_Connect);
            this.connect_.RequestEventMission(model_.evt_id, (_res, res_code) => {
                // A non-null response is kept even with a nonzero code; connect_.error then stops
                // the later lifecycle steps.
                if (_res != null) {
                    // レスポンスが正常に帰ってきた時
                    this.model_.response = _res;
                }
                else {
                    // 404.
                    Peltevex.Game.EventMission.BGView.Remove();
                    Peltevex.Common.Static.ReturnTitle();
                }
                this.setDoneProgress(ProgressID_Connect, true);
            });
        }
    }
}
