/*
 * Scene for the secret dialog. It forwards each lifecycle step to its Control and turns back
 * navigation on and off together with control start and stop.
 */
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeon.SecretDialog
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_;

		public override void OnInitScene()
		{
			this.control_.OnInit();
		}

		public override void OnStartScene()
		{
			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			// Back navigation is on only while control is active, the same span in which the close
			// callback is attached.
			this.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			this.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Clears the "secret_dialog" UI group, the group the dialog view is created in.
			TALVORA.uGUI.Manager.ClearGroup("secret_dialog");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// nullはとりあえず戻る
			if(string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(null, null);
			}
			else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}
	}
}
