/*
 * Passes the scene lifecycle callbacks to Control and handles leaving the result screen. Both
 * exits pop scenes off the stack until a given scene type is on top, destroying each popped scene.
 * They then go back with a Result that carries the resulting devil. Control and View read the
 * argument received from the previous scene.
 */
namespace Peltevex.Scenes.SkillPoint.SkillPointResult
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument = null;
		private Control control_ = null;

		/// <summary>
		/// シーン初期化時に呼び出される
		/// </summary>
		public override void OnInitScene()
		{
			control_.OnInit ();
		}

		/// <summary>
		/// シーン開始時に呼び出される
		/// </summary>
		public override void OnStartScene()
		{
			control_.OnStart ();
		}

		/// <summary>
		/// 操作開始時に呼び出される
		/// </summary>
		public override void OnStartControl()
		{
			control_.StartControl ();
		}

		/// <summary>
		/// 操作終了時に呼び出される
		/// </summary>
		public override void OnStopControl()
		{
			// Back is turned off here; Control turns it on again only when the result animation
			// ends.
			enableBack = false;
			control_.StopControl ();
		}

		/// <summary>
		/// シーン終了時に呼び出される
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd ();

			Sys.Sound.BGM.Player.DownloadAndPlay ("bgm_fusion", false);

		}

		protected override void OnOverrideDestroyScene()
		{
			// View and the info message were created in the skill_point_result group, so clearing
			// it removes them both.
			TALVORA.uGUI.Manager.ClearGroup ("skill_point_result");
			TALVORA.uGUI.Manager.ClearGroup ("devil");
		}

		public override void OnBackScene()
		{
			OnSkillPointNextScene ();
		}

		/// <summary>
		/// スキルポイントシーンへ戻る
		/// </summary>
		public void OnSkillPointNextScene()
		{
			// The loop stops at the first stack entry whose scene is the skill point scene. Every
			// scene above it, this one included, is destroyed and removed first.
			for (var skillScene = TALVORA.Scene.Manager.Peek (); !(skillScene.scene is Peltevex.Scenes.SkillPoint.Scene);skillScene = TALVORA.Scene.Manager.Peek ()) 
			{
				skillScene.scene.OnDestroyScene ();
				TALVORA.Scene.Manager.RemoveLastStack ();
			}
			Peltevex.Sys.Scene.Manager.Back (new Result () {devil = argument.resultDevil});
		}

		public void OnNextSceneTutorial(string prefix)
		{
			// Unwinds the stack the same way as OnSkillPointNextScene, but stops at the buildup
			// scene instead.
			for (var skillScene = TALVORA.Scene.Manager.Peek (); !(skillScene.scene is Peltevex.Scenes.Buildup.Scene); skillScene = TALVORA.Scene.Manager.Peek ()) {
				skillScene.scene.OnDestroyScene ();
				TALVORA.Scene.Manager.RemoveLastStack ();
			}
			Peltevex.Sys.Scene.Manager.Back (new Result () { devil = argument.resultDevil });
		}

		/// <summary>
		/// 引数の受け取り
		/// </summary>
		/// <param name="prevSceneId">前のシーンID</param>
		/// <param name="arg">受け取る引数</param>
		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument( prevSceneId, arg );

			// The cast throws if arg is not an Argument.
			argument = (Argument) arg;
		}
	}
}
