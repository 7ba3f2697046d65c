/*
 * Fetches a friend's party before the scene starts, and hands lifecycle calls to the Control.
 * ReceiveArgument stores the friend's id and name. OnInitScene requests the party with that id and
 * completes the connect progress when the reply arrives. error_ then blocks the start and control
 * hooks if no party came back.
 */
namespace Peltevex.Scenes.Friend.Party
{
    /// <summary>
    /// フレンドのパーティ確認のシーン
    /// パーティを取得してから開始する
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        private Control control_;
        private Model model_;
        private Connect connect_ = new Connect();
        private bool error_ = false;

        /// <summary>
        /// Registered before the request and completed inside its callback, on success and failure
        /// alike.
        /// </summary>
        readonly uint ProgressID_Connect = calcHash("connect");

        public override void OnInitScene()
        {
            addProgress(ProgressID_Connect);

            this.control_.OnInit();

            this.connect_.RequestFriendParty(this.model_.user_id, (res) =>
            {
                if (res != null)
                {
                    this.model_.Initialize(res.devils, res.summoner);
                }
                else
                {
                    // パーティが無ければ画面を作れないのでタイトルへ戻る
                    this.error_ = true;
                    Peltevex.Common.Static.ReturnTitle();
                }
                // Progress is completed even on failure, after the return to title has been
                // requested.
                setDoneProgress(ProgressID_Connect, true);
            });
        }

        public override void OnStartScene()
        {
            if (this.error_)
            {
                return;
            }

            this.control_.OnStart();
        }

        public override void OnStartControl()
        {
            if (this.error_)
            {
                return;
            }

            this.enableBack = true;
            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (this.error_)
            {
                return;
            }

            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            // Unlike the start and control hooks, this one is not guarded by error_.
            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Removes the background that Control.OnStart created, and clears the "edit" group,
            // the name also passed to InfoView.Create.
            Game.Party.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("edit");
        }

        public override void OnBackScene()
        {
            // Back pops straight to the previous scene.
            Sys.Scene.Manager.Back();
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// OnInitScene より前に呼ばれるので、ここでユーザーを覚えておく
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            this.model_.user_id = arg.user_id;
            this.model_.user_name = arg.user_name;
        }
    }
}
