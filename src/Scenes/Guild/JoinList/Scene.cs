/***********************************************************
 * Guild.JoinList
 ***********************************************************/

using TALVORA.uGUI;

using Peltevex.Common.Scene;
using Peltevex.Utility;


using Object	= UnityEngine.Object;

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Scene lifecycle for the join-application list. Phases forward to control_, the control
	/// phases toggle enableBack, and the search BGM starts before the controller.
	/// </summary>
	public class Scene : Base
	{
		private Control				control_;
		private Model				model_;
		private Result				result_;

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
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_drama_search", false );

			// The BGM starts before control_.OnStart builds the list.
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
			// Clears the "guild_join" UI group used by the list view and the info panel.
			Manager.ClearGroup( "guild_join" );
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
				// Unlike guild creation, going back here passes result_ to the scene manager.
				Sys.Scene.Manager.Back( result_ );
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
			// Only the joins array is kept, as model_.guilds, which OnStart builds the list view
			// from.
			model_.guilds	= arg.joins;
		}
	}
}
