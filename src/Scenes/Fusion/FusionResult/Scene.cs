/*
 * Shows a fused devil by reusing the devil scene's lifecycle. ReceiveArgument copies the fusion
 * manager and the multi and review flags into the model, then initializes the model with the
 * result devil. The create, init and start stages hand off to the control. Back and the
 * fusion-next action both unwind the scene stack down to the nearest fusion entry scene before
 * returning the result. A separate tutorial path ends the in-game tutorial and changes to the
 * Facility scene.
 */
namespace Peltevex.Scenes.Fusion.FusionResult
{
	public class Scene : Peltevex.Scenes.Devil.Scene
	{
		public Argument argument;
		Control control_;
		Model model_;
		Result result_;

		public override void OnCreateScene(string name, string scene, UnityEngine.Transform trn)
		{
			// The base setup runs first, before control_ receives this scene, its model and its
			// result.
			base.OnCreateScene(name, scene, trn);
			control_.OnCreate(this, model_, result_);
		}

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart(new Peltevex.Game.Devil.Connect());
		}

		public override void OnStartControl()
		{
			// Back input is allowed only while control is active; OnStopControl turns it off
			// again.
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
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("devil");
		}

		/// <summary>
		/// Back uses the same unwinding as the fusion-next action instead of the base back
		/// behaviour.
		/// </summary>
		public override void OnBackScene()
		{
			OnFusionNextScene();
		}

		public void OnFusionNextScene()
		{
			control_.OnEnd();
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
			// These ids mark where the fusion flow started, and unwinding stops at the first of
			// them found on the stack.
			string[] returnScenes = new string[] { "Fusion.Double.FromIngredient", "Fusion.Double.FromResult", "Fusion.Multi" };
			var temp = TALVORA.Scene.Manager.Peek();
			// Each scene above the nearest entry scene is destroyed and popped, so that Back hands
			// the result straight to that entry scene.
			while (!System.Array.Exists(returnScenes, t => t == temp.scene.sceneId.name))
			{
				temp.scene.OnDestroyScene();
				TALVORA.Scene.Manager.RemoveLastStack(1);
				temp = TALVORA.Scene.Manager.Peek();
			}
			// Clearing the flag after opening the review keeps a second call from opening it
			// again.
			if (model_.IsReview)
			{
				Peltevex.Common.Review.Open();
				model_.IsReview = false;
			}
			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		public void OnNextSceneTutorial()
		{
			OnStopControl();
			// Control stops before the tutorial end call. The callback then changes to Facility
			// with the NoReturn attribute.
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(0, false, () =>
			{
				var attr = Peltevex.Sys.Scene.Attribute.NoReturn;
				attr.arg = new Peltevex.Scenes.Facility.Argument(false, false, false, null);
				Peltevex.Sys.Scene.Manager.Change("Facility", attr, null);
			}, null, 0L);
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);
			// The cast throws if arg is of another type, and a null arg makes the field reads
			// below throw.
			argument = (Argument)arg;
			model_.FusionManager = argument.fusionMng;
			model_.IsMulti = argument.isMulti;
			model_.IsReview = argument.isReview;
			model_.Initialize(argument.resultDevil, false);
		}
	}
}
