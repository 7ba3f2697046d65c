/*
 * Runs the party screen's scene lifecycle. On init it starts the controller and, unless the model
 * already holds party data, fetches the party list from the server under a progress marker,
 * filling the model and the global devil list. The later lifecycle hooks forward to the controller
 * but return early once the connection object reports an error. Results from the edit and
 * helper-select scenes re-initialize the model with their parties, summoners and helper, so
 * returning from those screens needs no new request. Back always switches to Home with the scene
 * stack cleared.
 */
using System;
using System.Collections.Generic;

using Peltevex.Common.Scene;
using Peltevex.Game;
using Peltevex.Game.Party;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Party;
using Peltevex.Scenes.Edit;
using Peltevex.Scenes.HelperSelect;
using Peltevex.Sound;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Party
{
    public class Scene : Common.Scene.Base
    {
        private Control control_;
        private Model model_;

        /// <summary>
        /// Progress key made by hashing a fixed string; Connect passes the same value to
        /// addProgress and to setDoneProgress in its callback, so the two calls match.
        /// </summary>
        readonly uint ProgressID_Connect = calcHash("connect");

        private Game.Party.Connect connect_ = new Game.Party.Connect();

        public Scene() : base()
        {
        }

        public override void OnInitScene()
        {
            control_.OnInit();

            // The fetch is skipped when the model already holds data, for example data set by a
            // ReceiveResult call.
            if (!model_.IsInitialized)
            {
                this.Connect();
            }
        }

        public override void OnStartScene()
        {
            // After a failed request the controller is never started, and the control and end
            // hooks below return early in the same way.
            if (connect_.error)
            {
                return;
            }

            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");
            control_.OnStart(connect_);
        }

        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            this.enableBack = true;

            control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            this.enableBack = false;

            control_.StopControl();
        }

        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            BG.Remove();

            Game.Chat.Control.Close();
            TALVORA.uGUI.Manager.ClearGroup("party");
        }

        public override void OnBackScene()
        {
            Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
            // clearStack is set so the scene history is dropped when switching to Home.
            attr.clearStack = true;

            Sys.Scene.Manager.Change("Home", attr);
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // With no scene id the scene returns to the previous one without passing a result; any
            // other id switches scenes using the given attribute, which may be null.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back();
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            this.model_.isBack = arg.isBack;
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Edit.Result res)
        {
            model_.Initialize(res.parties, res.summoners, res.helper);
            // Only the edit result carries a scroll position, which is stored so the list can be
            // restored where it was left.
            model_.scrollPos = res.scrollPos;
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, HelperSelect.Result res)
        {
            model_.Initialize(res.parties, res.summoners, res.helper);
        }

        private void Connect()
        {
            this.addProgress(ProgressID_Connect);
            // The callback runs when the response arrives; a null response means the request
            // failed.
            connect_.RequestParty(0, 70, 0, (PartyResponse _res) =>
            {
                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
                    model_.Initialize(_res.parties, _res.summoners, _res.helper);
                    model_.igt = _res.igt;
                    model_.tutorialPartyDevil = _res.tut_organize_devil;
                }
                else
                {
                    // A null response sends the player back to the title, and the progress marker
                    // is still marked done below.
                    Common.Static.ReturnTitle();
                }
                //悪魔一覧の取得完了を通知
                setDoneProgress(ProgressID_Connect, true);
            });
        }
    }
}
