/*
 * Scene wrapper for the chapter-selection screen that forwards lifecycle calls to Control.
 * OnStartControl turns back handling on, starts the map BGM and enables input; OnStopControl turns
 * back handling and input off. ReceiveArgument and ReceiveResult load the shared Model into
 * Control when arriving from the category screen or returning from DramaList, since OnStartScene
 * reads it. Going back passes that Model up through a Result.
 */
using Peltevex.Common.Scene;
using Peltevex.Game.MainMenu;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class Scene : Base
    {
        private Control     control_    = null;
        private Result      result_     = null;

        public override void OnInitScene()  { this.control_.OnInit(); }
        public override void OnInitSceneWait() { }
        public override void OnStartScene() { this.control_.OnStart(); }
        public override void OnStartSceneWait() { }
        public override void OnStartControl()
        {
            enableBack = true;
            Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_map", false );
            this.control_.StartControl();
        }
        public override void OnStopControl()
        {
            enableBack = false;
            this.control_.StopControl();
        }
        public override void OnPrepareEndScene( bool isNextAddScene ) { }
        public override void OnPrepareEndSceneWait() { }
        public override void OnEndScene() { this.control_.OnEnd(); }


        /// <summary>
        /// シーン破棄時の処理（オーバーライド用）
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Removes the background created in Control.OnStart and clears the read_back2 group,
            // which holds the chapter View and info panel.
            Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup( "read_back2" );
        }

        public override void OnBackScene()
        {
            // The Model is copied in just before going back, so the previous scene gets the
            // current mode and scroll values.
            result_.model = this.control_.model;
            Sys.Scene.Manager.Back( this.result_ );
        }

        // ========== 便利処理 ========== 

        public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
        {
            // An empty id goes back with result_ instead of changing scenes, without copying the
            // model as OnBackScene does.
            if ( string.IsNullOrEmpty( sceneId ) )
            {
                Sys.Scene.Manager.Back( this.result_ );
            }
            else
            {
                Sys.Scene.Manager.Change( sceneId, attr );
            }
        }

        public void OnAddScene( string sceneId, object arg )
        {
            Sys.Scene.Manager.Add( sceneId, arg );
        }

        //===================== リフレクション受信 ====================== 

        private void ReceiveArgument( string prevSceneId, Argument arg )
        {
            // Control.OnStart and OnClickChapter read control_.model, so it has to be set before
            // the scene starts.
            this.control_.model = arg.model;
        }

        private void ReceiveResult( string prevSceneId, string resultSceneId, DramaList.Result res )
        {
            this.control_.model = res.model;
        }
    }
}
