/*
 * Thin scene wrapper: it forwards lifecycle calls to Control, enables the back key only while in
 * control, and clears its UI group on destroy. Back and next both return the same result_; only a
 * selection fills its fields. ReceiveResult stores the devil returned by DevilSimple for Control
 * to apply on its next start.
 */
namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument;

		Control control_;
		Model model_;
		Result result_;
		//description
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}
		//controll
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
		//destruct
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("fusion_double_change_devil");
		}

		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back(result_);
		}

	    public override void OnNextScene()
	    {
			Sys.Scene.Manager.Back(result_);
	    }

		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

	    protected override void ReceiveArgument(string prevSceneId, object arg)
	    {
	    	base.ReceiveArgument(prevSceneId, arg);
			// An argument of another type fails the cast; the manager is passed on to the model
			// for Control and View.
			argument           = (Argument) arg;
	    	model_.FusionManager = argument.fusionMng;
	    }

		void ReceiveResult(string prevSceneId, string resultSceneId, DevilSimple.Result res)
		{
			model_.updateDevil = res.devil;
		}
	}
}
