/*
 * Connects the confirm screen to the scene lifecycle and remembers the id of the last scene it
 * added. The control uses that id on start and end to tell the detail screen apart from DoFusion.
 */
namespace Peltevex.Scenes.Fusion.Multi.Confirm
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument;
		Control control_;
		Model model_;
		/// <summary>
		/// OnNextScene and OnAddScene set this before adding a scene; it stays null until the first
		/// add.
		/// </summary>
		string nextSceneId;

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart(nextSceneId);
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
			control_.OnEnd(nextSceneId);
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("fusion_multi_confirm");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId, object arg)
		{
			nextSceneId = sceneId;
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			nextSceneId = sceneId;
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		protected override void ReceiveArgument(string prevSceneId, object _arg)
		{
			base.ReceiveArgument(prevSceneId, _arg);
			argument = (Argument)_arg;
			model_.FusionManager = argument.fusionMng;
		}

		void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
		{
			// Stored for the control to apply on the next OnStartScene with the DevilSimple id.
			model_.updateDevil = res.devil;
		}
	}
}
