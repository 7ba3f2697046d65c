/*
 * Runs the lifecycle of the blend screen. OnInitScene registers a "connect" progress entry and
 * starts the blend data request. When the reply arrives, the callback fills the model, or returns
 * to the title if the reply is null, and then marks the progress done. The later lifecycle hooks
 * forward to Control, but skip their work when the connection flagged an error. Navigation goes
 * through Sys.Scene.Manager, and ReceiveResult reloads the items and gold from a confirm result
 * and refreshes the control.
 */
using System;

using UnityEngine;

using Text = TALVORA.Text;

using Peltevex.Game;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

using Http = Peltevex.Http;
using Sys = Peltevex.Sys;
using Layer = TALVORA.uGUI.Layer;
using Common = Peltevex.Common;

namespace Peltevex.Scenes.Blend
{
    public class Scene : Base
    {
        Control control_ = null;
        Model model_ = null;
        Result result_ = null;

        /// <summary>
        /// Hash of "connect" identifying the progress entry that the request callback completes.
        /// </summary>
        readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

        private Connect connect_ = new Connect();

        public override void OnInitScene()
        {
            // The entry is added before the request so the reply's setDoneProgress has an entry to
            // complete.
            this.addProgress(ProgressID_Connect);
            control_.OnInit();

            this.Connect();
        }

        public override void OnStartScene()
        {
            // After a failed request nothing is built, so the later hooks return early as well.
            if (connect_.error)
            {
                return;
            }

            Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_facility" );
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            // The back input is enabled only while the controls are active and disabled again in
            // OnStopControl.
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
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            Game.Party.BG.Remove();
            // Clears all UI created in the "blend" group, which the views, lists, rows and buttons
            // of this screen use.
            TALVORA.uGUI.Manager.ClearGroup("blend");
        }

        public override void OnBackScene()
        {
            // Returns to the previous scene, passing result_.
            Sys.Scene.Manager.Back(result_);
        }

        public void OnNextScene(String sceneId=null, Sys.Scene.Attribute attr=null)
        {
            // A null or empty id behaves like OnBackScene; otherwise the scene is changed to the
            // given id.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene( String sceneId, System.Object arg )
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        private void ReceiveResult(String prevSceneId, String resultSceneId, Confirm.Result res)
        {
            // Uses the two-argument Initialize, so a null list or a non-positive gold value keeps
            // the old data before Restart refreshes the view.
            model_.Initialize( res.list, res.macca );
            control_.Restart( model_.Item_list );
        }

        private void Connect()
        {
            connect_.RequestBlend((Http.Blend.BlendResponse _res) => {
                // A null reply means the cast or the request failed, and the game returns to the
                // title instead of filling the model.
                if ( _res != null )
                {
                    model_.Initialize(_res.items, _res.blend_data,_res.macca,_res.facility);
                    model_.tutorial_data = _res.igt;
                }
                else
                {
                    Common.Static.ReturnTitle();
                }

                // Marked done in both branches, so the scene flow continues either way.
                this.setDoneProgress(this.ProgressID_Connect, true);
            });
        }
    }
}
