/*
 * Forwards scene lifecycle calls to Control and records the id of the last scene added on top in
 * addSceneName, which Control reads in OnStart and OnEnd. Going back clears the recorded id.
 * OnNextScene and OnAddScene both add a scene rather than change to it, so this scene stays
 * underneath. The argument received from the previous scene is stored so Control can read the
 * model from it.
 */
using Peltevex.Common.Scene;
using Peltevex.Http.Devil;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Learn.Confirm {
	public class Scene : Base {
		
		public Argument argument;
		
		private Control control_ = null;
		
		private string addSceneName = "";
		
		public override void OnInitScene()
		{
			control_.OnInit();
		}
		
		public override void OnStartScene()
		{
			control_.OnStart(addSceneName);
		}
		
		public override void OnStartControl()
		{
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
			control_.OnEnd(addSceneName);
		}
		
		protected override void OnOverrideDestroyScene()
		{
			Manager.ClearGroup("learn_confirm");
		}
		
		public override void OnBackScene()
		{
			this.addSceneName = "";
			base.OnBackScene();
		}
		
		public void OnNextScene(string sceneId, object arg)
		{
			this.addSceneName = sceneId;
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		
		public void OnAddScene(string sceneId, object arg = null)
		{
			this.addSceneName = sceneId;
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		
		#region Receive Arguments
		protected override void ReceiveArgument(string prevSceneId, object _arg) {
			base.ReceiveArgument (prevSceneId, _arg);
			
			// Any argument that is not an Argument makes this cast throw InvalidCastException.
			argument = (Argument)_arg;
		}
		#endregion
	}
}
