/*
 * Hosts the awaken result screen and passes lifecycle calls to its Control. ReceiveArgument stores
 * the incoming Argument before the start calls read it, and back input is enabled only between
 * OnStartControl and OnStopControl. Leaving by back or close unwinds the scene stack down to the
 * Awaken scene and returns a Result built from the argument. The tutorial path instead changes to
 * Facility with no return.
 */
using TALVORA.uGUI;
using static Peltevex.Common.SE;
using Http=Peltevex.Http;

namespace Peltevex.Scenes.Awaken.AwakenResult
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		public Argument argument;
		private Control control_;
		private Result result_;

		public Scene()
		{
		}
		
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

			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
		}
		
		protected override void OnOverrideDestroyScene()
		{
			// Destroys the UI in the awaken_result group, including the info banner that Control
			// opens.
			Manager.ClearGroup("awaken_result");
		}
		
		public override void OnBackScene()
		{
			OnAwakenNextScene();
		}

		/// <summary>
		/// 次の画面へ遷移
		/// </summary>
		public void OnAwakenNextScene()
		{
			// Destroys and pops each scene above the Awaken scene. With Awaken, AwakenResult and
			// DevilSkillSimple stacked, DevilSkillSimple and then this scene are removed before
			// Back runs.
			while(true)
			{
				TALVORA.Scene.Attribute attr = TALVORA.Scene.Manager.Peek();
				if (attr.scene is Peltevex.Scenes.Awaken.Scene)
				{
					break;
				}

				attr.scene.OnDestroyScene();
				TALVORA.Scene.Manager.RemoveLastStack();
			}

			this.result_.result_devil = this.argument.devilStatus;
			this.result_.useScroll = this.argument.useScroll;
			Peltevex.Sys.Scene.Manager.Back(this.result_);
		}

		/// <summary>
		/// 次のチュートリアル画面へ遷移
		/// </summary>
		public void OnNextSceneTutorial()
		{
			Peltevex.Sys.Scene.Manager.Change("Facility", Peltevex.Sys.Scene.Attribute.NoReturn, null);
		}

		/// <summary>
		/// 指定シーンに進む
		/// </summary>
		/// <param name="sceneId">シーンID.</param>
		/// <param name="arg">引数.</param>
		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}


		/// <summary>
		/// 引数受け取り.
		/// </summary>
		/// <param name="prevSceneId">直前のシーンID.</param>
		/// <param name="arg">引数.</param>
		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);

			this.argument = (Argument)arg;
		}
	}
}
