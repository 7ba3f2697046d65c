/*
 * Runs the special dungeon category screen: OnInitScene sends one request, and its callback fills
 * the player info and the model from the response, or returns to the title on a null response.
 * OnStartScene checks the connector's error flag. The later phases check initError_, which the
 * first callback copies from that flag, so a failed first request skips all control work.
 * ConnectUpdate repeats the same request later and calls back only on success. Arguments and
 * results from the neighbouring scenes only set or clear the model's tutorial data igt.
 */
using TALVORA.uGUI;
using Peltevex.Sys.Scene;

//-----------------------------------------
// 特異点一覧シーン
//-----------------------------------------
namespace Peltevex.Scenes.SpecialDungeon
{

	public class Scene : Peltevex.Common.Scene.Base
	{
		// コントロール
		private Control control_;

		// モデル
		private Model model_;

		// 結果シーンに渡すデータ
		private Result result_;

		// 通信プログレスのID、連打して複数飛ばさないように管理するために使う
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash( "connect" );
		/// <summary>
		/// One connector serves both the first request and ConnectUpdate, so both read and update
		/// the same error state.
		/// </summary>
		private Game.SpecialDungeon.Connect connect_ = new Game.SpecialDungeon.Connect();
		// 初回通信のエラー状態
		private bool initError_ = false;

		// コンストラクタ
		public Scene() {}

		// シーン初期化
		override public void OnInitScene() {

			// コントロール初期化
			this.control_.OnInit();

			// ①通信スタート
			Connect();
		}

		// シーン開始（シーン開始直後処理）
		override public void OnStartScene() {
			if (this.connect_.error){
				return;
			}

			//スペシャル
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger", false);

			// ③コントロール初期化
			this.control_.OnStart();
		}

		// シーン開始（画面開始後処理）
		override public void OnStartControl() {
			if (this.initError_){
				return;
			}
			// Back navigation is allowed only while control is running; OnStopControl turns it off
			// again.
			this.enableBack = true;
			this.control_.StartControl();
		}

		// シーン終了（画面終了直前処理）
		override public void OnStopControl() {
			if (this.initError_){
				return;
			}
			this.enableBack = false;
			this.control_.StopControl();
		}

		// シーン終了（シーン終了直前処理）
		override public void OnEndScene() {
			if (this.initError_){
				return;
			}
			this.control_.OnEnd();
		}

		// シーン破棄
		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup("special_dungeon");
			Peltevex.Game.SpecialDungeon.BG.Remove();
			Peltevex.Game.Chat.Control.Close();
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}
		// 次のシーンへ
		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			// A null or empty id returns to the previous scene with result_ instead of changing to
			// a named scene.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(this.result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		// 加算シーンへ
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		// 呼び出し側からの引数
		private void ReceiveArgument(string prevSceneId, Scenes.SpecialDungeon.Argument arg)
		{
			this.model_.igt = arg.tutorial_data;
		}
		// 呼び出し側からの結果
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SpecialDungeonList.Result res)
		{
			// Returning from the list scene takes back whatever tutorial data that scene reported.
			this.model_.igt = res.igt;
		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SpecialDungeonQuest.Result res)
		{
			// Returning from the quest scene drops the tutorial data.
			this.model_.igt = null;
		}


		// 通信スタート
		private void Connect()
		{
			// The progress ID is registered before the request so repeated taps cannot send more
			// than one; the callback marks it done on success and on failure.
			this.addProgress(this.ProgressID_Connect);
			this.connect_.RequestSpecialDungeon( (_res) => {
				this.initError_ = this.connect_.error;
				if (_res != null) {
					Game.PlayerInfo.Model.Setup( _res.usr );
					this.model_.Initialize( _res.categories );
				} else {
					Common.Static.ReturnTitle();
				}
				this.setDoneProgress( this.ProgressID_Connect );
			});
		}

		/// <summary>
		/// Unlike Connect, a null response here only skips the model update and the callback; it
		/// does not return to the title.
		/// </summary>
		public void ConnectUpdate(System.Action call_back)
		{
			this.connect_.RequestSpecialDungeon( (_res) => {
				if (_res != null) {
					Game.PlayerInfo.Model.Setup( _res.usr );
					this.model_.Initialize( _res.categories );
					if( call_back != null)
					{
						call_back();
					}
				}
				this.setDoneProgress( this.ProgressID_Connect );
			});
		}
	}

}
