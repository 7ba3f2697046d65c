/*
 * Scene wrapper for the drama list that forwards lifecycle calls to DramaList.Control.
 * OnStartControl enables back handling, starts the map BGM and enables input; OnStopControl
 * disables back handling and input. ReceiveArgument puts the Model from the Chapter screen into
 * Control, since OnStartScene uses it, and going back returns it in a Result.
 */
using Peltevex.Common.Scene;
using Peltevex.Game.MainMenu;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.ReadBack.DramaList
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
            // Removes the background from Control.OnStart and clears the read_back3 group holding
            // the drama view and info panel.
            Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup( "read_back3" );
        }

        public override void OnBackScene()
        {
            // Copied just before Back, so the Chapter scene receives the scrollIndex_3 last set by
            // a drama tap.
            result_.model = this.control_.model;
            Sys.Scene.Manager.Back( this.result_ );
        }

        // ========== 便利処理 ========== 

        public void OnNextScene( string sceneId = null, Attribute attr = null )
        {
            // An empty id goes back with result_ without first copying the model into it, unlike
            // OnBackScene.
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
            // Control.OnStart reads this model to build the list, so it has to be set before the
            // scene starts.
            this.control_.model = arg.model;
        }
    }
}
