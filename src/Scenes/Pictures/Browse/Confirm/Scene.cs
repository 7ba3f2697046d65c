/*
 * Hosts the browse confirm screen. The caller's argument fills the model, and the lifecycle hooks
 * forward to the controller and turn back handling on or off. The controller calls
 * ConnectBrowseExec to run the request. On success, the returned devil count and cost are stored
 * in the result, the global devil count goes up by one and the ticket value is updated, all before
 * the success callback runs. Returning with no scene id passes that result back to the previous
 * scene.
 */
using System;
using UnityEngine;

using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game.MainMenu;
using Peltevex.Sound;
using TALVORA.uGUI;
using Peltevex.Http.Pictures;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Scene : Base
    {
        private Control control_;

        private Model model_;

        private Result result_;

        private Connect connect_ = new Connect();

        public Scene() : base()
        {
        }

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            this.enableBack = true;

            control_.StartControl();
        }

        public override void OnStopControl()
        {
            this.enableBack = false;

            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Removes the UI created under the browse_confirm group, which includes the view, the
            // info panel and the exec button.
            TALVORA.uGUI.Manager.ClearGroup("browse_confirm");
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                // Back carries result_, so the previous scene receives the values written by a
                // successful request.
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }


        //リクエスト実行(コールバック情報を渡して、結果は自分で受け取る必要がある)
        public void ConnectBrowseExec(int id, int devil_type, Action connectEnd, Action connectFailure)
        {
            connect_.RequestPicturesBrowseExec(id, devil_type, (res) =>
            {
                //取得失敗した場合NullResponse
                if (res != null)
                {
                    //所持している悪魔の数をResult用Modelに設定
                    this.result_.have_devil_num = res.have_devil_num;
                    //現在の悪魔の数をDevilListで持っている物に追加する
                    Game.DevilList.Model.SetOwnDevilNum(Game.DevilList.Model.DevilNum + 1);

                    //資材の使用通知
                    this.result_.cost_resource = res.cost_resource;
                    Game.PlayerInfo.Model.SetTicket(res.cost_resource);

                    if (connectEnd != null) connectEnd();
                }
                else
                {
                    // Unlike connectEnd, connectFailure is called without a null check, so callers
                    // must always pass it.
                    connectFailure();
                }
            });
        }

        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.Initialize(arg.devil, arg.devil_type);
        }
    }
}
