/*
 * Runs the helper selection scene for a special dungeon quest. Connect reads model_.Quest.id, so
 * ReceiveArgument must have stored the quest before OnInitScene runs. A successful response fills
 * the model with the helpers and their maximum, and a null response returns to the title. Every
 * phase except OnEndScene is skipped after a connection error. Results from added scenes re-sort
 * the model, keep the helper picked in the party scene, or clear the selection flag.
 */
using TALVORA.uGUI;

//-------------------------------------------------
// 特異点指定の助っ人選別
//-------------------------------------------------
namespace Peltevex.Scenes.SpecialDungeonHelper
{

	public class Scene : Peltevex.Common.Scene.Base
	{
		// コントロール
		private Control	 	control_;

		// モデル
		private Model 		model_;

		// 結果に渡すデータ
		private Result		result_;

		// 通信プログレスのID、連打して複数飛ばさないように管理するために使う
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash( "connect" );
		private Scenes.Helper.Connect connect_ = new Scenes.Helper.Connect();

		// コンストラクタ
		public Scene(){
		}

		// シーン初期化
		override public void OnInitScene()
		{
			// コントロール初期化
			this.control_.OnInit();
			// ①通信スタート
			Connect();
		}

		// シーン開始（シーン開始直後処理）
		override public void OnStartScene()
		{
			if (this.connect_.error){
				return;
			}
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger", false);
			// ③コントロール初期化
			this.control_.OnStart();
		}

		// シーン開始（画面開始後処理）
		override public void OnStartControl()
		{
			if (this.connect_.error){
				return;
			}
			this.enableBack = true;
			this.control_.StartControl();
		}

		// シーン終了（画面終了直前処理）
		override public void OnStopControl()
		{
			if (this.connect_.error){
				return;
			}
			this.enableBack = false;
			this.control_.StopControl();
		}

		// シーン終了（シーン終了直前処理）
		override public void OnEndScene()
		{
			// Unlike the other phase handlers, this runs even after a failed request.
			this.control_.OnEnd();
		}

		// シーン破棄
		protected override void OnOverrideDestroyScene(){
			Game.Party.BG.Remove();
			Game.Chat.Control.Close();
			Manager.ClearGroup("helper");
		}

		/// <summary>
		/// Back here always returns result_ directly through the scene manager.
		/// </summary>
		public override void OnBackScene(){
			Sys.Scene.Manager.Back(this.result_);
		}
		// 次のシーンへ
		public void OnNextScene(string sceneId=null, Sys.Scene.Attribute attr = null)
		{
			if( string.IsNullOrEmpty(sceneId) )
			{
				Sys.Scene.Manager.Back( this.result_ );
			}
			else
			{
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		// 加算シーンへ
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		// 加算シーンの引数
		private void ReceiveArgument(string prevSceneId, Scenes.SpecialDungeonHelper.Argument arg)
		{
			this.model_.Dungeon = arg.dungeon;
			this.model_.Quest = arg.quest;
			model_.igt = arg.igt;
		}
		// 加算シーンの結果
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res ){
			// The int index is cast to the model's Sort enum, and the order is set before SortExec
			// so the sort uses the new direction.
			this.model_.SortIndex = (Game.Helper.Model.Sort)res.sortIndex;
			this.model_.SetOrder( res.ascend );
			this.model_.SortExec();
		}
		// 加算シーンの結果
		private void ReceiveResult(string prevSceneId, string resultSceneId, BattleSpecialDungeonParty.Result res){
			// Keeps the helper chosen in the party scene so the view can show it as selected when
			// rebuilt.
			this.model_.selectedHelper = res.helper;
		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Result.Result res){
			model_.is_selected = false;
		}
		// 通信スタート
		private void Connect()
		{
			this.addProgress( this.ProgressID_Connect );
			this.connect_.RequestHelper( this.model_.Quest.id, (_res) => {
				if (_res != null) {
					this.model_.Initialize( _res.helpers, _res.helper_max );
				} else {
					Common.Static.ReturnTitle();
				}
				this.setDoneProgress( this.ProgressID_Connect );
			} );
		}
	}
}
