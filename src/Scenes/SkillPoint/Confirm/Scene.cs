/*
 * Connects the framework's scene lifecycle to the confirm Control, storing the received Argument
 * and remembering the id of the last scene pushed from here. Control uses that id in OnStart and
 * OnEnd to tell an overlay such as DevilSimple apart from a real transition.
 */
namespace Peltevex.Scenes.SkillPoint.Confirm
{
    public class Scene : Common.Scene.Base
    {
        public Argument argument;

        Control control_;

        /// <summary>
        /// Set by both OnNextScene and OnAddScene to the most recently pushed scene id; it stays
        /// null until a scene is pushed.
        /// </summary>
        private string addSceneId;

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart(addSceneId);
        }

        public override void OnStartControl()
        {
            // Back is allowed only while control is active, matching the handlers Control binds.
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
			control_.OnEnd(addSceneId);
        }

		protected override void OnOverrideDestroyScene()
		{
			// Clears the UI group that the view and its info panel were created in.
			TALVORA.uGUI.Manager.ClearGroup("skill_point_confirm");
		}
		
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        // ========================================
        // Scene遷移
        // ========================================

        /// <summary>次のシーンへ</summary>
        /// <param name="sceneId"></param>
        /// <param name="arg"></param>
        public void OnNextScene(string sceneId, object arg)
        {
            addSceneId = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>同時表示したいシーンを指定する場合</summary>
        /// <param name="sceneId"></param>
        /// <param name="arg"></param>
        public void OnAddScene(string sceneId, object arg = null)
        {
            addSceneId = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        // ========================================
        // シーン間の値受け渡し
        // ========================================

        /// <summary>次のシーンの引数</summary>
        /// <param name="_arg"></param>
        protected override void ReceiveArgument(string prevSceneId, object _arg)
        {
            base.ReceiveArgument(prevSceneId, _arg);
            // A direct cast, so an argument of any other type throws InvalidCastException.
            argument = (Argument)_arg;
        }
    }
}
