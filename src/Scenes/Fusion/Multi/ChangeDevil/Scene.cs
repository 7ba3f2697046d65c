/*
 * Wires the change-devil screen into the scene lifecycle, forwards each stage to the control and
 * takes the fusion manager from the argument. OnNextScene goes back with the result. ReceiveResult
 * stores a devil returned by the detail scene in the model so that the next OnStartScene can
 * refresh its icon.
 */
namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument;
		Control control_;
		Model model_;
		Result result_;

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
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Clears the UI group that View.Create places the view in.
			TALVORA.uGUI.Manager.ClearGroup("fusion_multi_change_devil");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public override void OnNextScene()
		{
			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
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
			model_.updateDevil = res.devil;
		}
	}
}
