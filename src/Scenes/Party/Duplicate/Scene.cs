/*
 * Forwards scene lifecycle calls to the control and allows the back key only while control is
 * active.
 */
using TALVORA.uGUI;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Party.Duplicate
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_;
		private Model model_;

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
			// Removes the UI group the dialog was created in.
			TALVORA.uGUI.Manager.ClearGroup("duplicate");
		}

		public override void OnBackScene()
		{
			this.control_.OnBack();
		}

		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			// An empty id goes back; any other id changes scene with attr.
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back();
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg=null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// Copies the incoming devil list into the model.
		/// </summary>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.devils = arg.devils;
		}
	}
}
