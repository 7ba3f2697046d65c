/***********************************************************
 * ギルド作成
 ***********************************************************/

using TALVORA.uGUI;

using Peltevex.Common.Scene;



namespace Peltevex.Scenes.Guild.Create
{
	/// <summary>
	/// Scene lifecycle for guild creation. Each phase forwards to control_, and the control phases
	/// also toggle enableBack, so back is enabled only while input is on.
	/// </summary>
	public class Scene : Base
	{
		private	Control				control_;
		private Model				model_;

		// 初期化
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		// 初期化戦-待ち
		public override void OnInitSceneWait()
		{
		}

		// 開始
		public override void OnStartScene()
		{
			control_.OnStart();
		}

		// 開始-待ち
		public override void OnStartSceneWait()
		{
		}

		// 操作開始
		public override void OnStartControl()
		{
			enableBack				= true;

			control_.StartControl();
		}

		// 操作終了
		public override void OnStopControl()
		{
			enableBack				= false;

			control_.StopControl();
		}

		// 終了準備
		public override void OnPrepareEndScene( bool isNextAddScene )
		{
		}

		// 終了準備-待ち
		public override void OnPrepareEndSceneWait()
		{
		}

		// 終了
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		// 破棄
		protected override void OnOverrideDestroyScene()
		{
			// Clears the "guild_create" UI group, the same name passed when Control created the
			// settings view and the info panel.
			Manager.ClearGroup( "guild_create" );
		}

		// 戻る
		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		// 進む
		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			// 戻る
			if( string.IsNullOrEmpty( sceneId ) ) {
				// An empty or null scene id means go back. Otherwise the scene changes to sceneId
				// with attr.
				base.OnBackScene();
			}
			// 進む
			else {
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		// 追加
		public void OnAddScene( string sceneId, object arg )
		{
			Sys.Scene.Manager.Add( sceneId, arg );
		}

		// 引数
		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			// Only the tutorial data is taken from the incoming argument.
			model_.igt	= arg.igt;
		}
	}
}
