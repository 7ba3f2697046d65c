/*
 * Scene shell for the consent screen that forwards lifecycle steps to Control, allows the back
 * action only while control is active, and on destroy clears the gdpr UI group that View.Create
 * uses.
 */
namespace Peltevex.Scenes.Gdpr
{
	public class Scene : Common.Scene.Base
	{
		private	Control		control_;

		//========
		public override void OnInitScene()
		{
			Common.Static.isReturnInit = false;
			control_.OnInit();
		}

		//----
		public override void OnStartScene()
		{
			control_.OnStart();
		}

		//----
		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		//----
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		//----
		public override void OnEndScene()
		{
			control_.OnEnd();
		}


		//----
		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("gdpr");
		}
		//----
		public override void OnBackScene(){
			base.OnBackScene();
		}

		//----
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null){
			// A null or empty id goes back with no result; otherwise the scene is replaced using
			// the given attribute.
			if(string.IsNullOrEmpty(sceneId)){
				Sys.Scene.Manager.Back(null);
			} else {
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		//----
		public void OnAddScene(string sceneId, object arg = null){
			Sys.Scene.Manager.Add(sceneId, arg);
		}
	}
}
