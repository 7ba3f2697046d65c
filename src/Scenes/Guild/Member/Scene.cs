using Peltevex.Common.Scene;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Member
{
	/// <summary>
	/// シーンクラス
	/// </summary>
	public class Scene : Base
	{

		/// <summary>
		/// コントロール
		/// </summary>
		/// <value>The control.</value>
		private Control control_;

		/// <summary>
		/// モデル
		/// </summary>
		/// <value>The model.</value>
		private Model model_;

		/// <summary>
		/// リザルト
		/// </summary>
		/// <value>The result.</value>
		private Result result_;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInitScene()
		{
			this.control_.OnInit();

			// The watch request goes out before the view is built at start.
			Connect.RequestWatch(this.model_.guildId);
		}

		/// <summary>
		/// 初期化待ち
		/// </summary>
		public override void OnInitSceneWait(){}

		/// <summary>
		/// 開始
		/// </summary>
		public override void OnStartScene()
		{
			// BGM 再生
			Sys.Sound.BGM.Player.DownloadAndPlay(
				"bgm_drama_search",
				false
			);

			this.control_.OnStart();
		}

		/// <summary>
		/// 開始待ち
		/// </summary>
		public override void OnStartSceneWait(){}

		/// <summary>
		/// コントロールの制御宣言
		/// </summary>
		public override void OnStartControl()
		{
			this.enableBack = true;
			this.control_.StartControl();
		}

		/// <summary>
		/// コントロール終了
		/// </summary>
		public override void OnStopControl()
		{
			this.enableBack = false;
			this.control_.StopControl();
		}

		/// <summary>
		/// 終了準備宣言
		/// </summary>
		/// <param name="isNextAddScene">コントロール終了やる時は OnStopControl が呼ばれます</param>
		public override void OnPrepareEndScene(bool isNextAddScene){}

		/// <summary>
		/// 終了準備待ち
		/// </summary>
		public override void OnPrepareEndSceneWait(){}

		/// <summary>
		/// 終了
		/// シーンリソース破棄直前
		/// </summary>
		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}

		/// <summary>
		/// オーバーライドの破棄
		/// シーンクラスの破棄直前
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("guild_member");
		}

		/// <summary>
		/// 戻る
		/// </summary>
		public override void OnBackScene()
		{
			// Back returns to the previous scene with this scene's result.
			Sys.Scene.Manager.Back(this.result_);
		}

		/// <summary>
		/// 次のシーン
		/// </summary>
		/// <param name="sceneId">Scene identifier.</param>
		/// <param name="attr">Attr.</param>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId)){
				Sys.Scene.Manager.Back(this.result_);
			}else{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// 次のシーン
		/// </summary>
		/// <param name="sceneId">Scene identifier.</param>
		/// <param name="arg">Argument.</param>
		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// 引数受け取り
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="arg">Argument.</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.Initialize(arg.members);
			this.model_.guildId = arg.guildId;
			this.model_.memberMax = arg.memberMax;
		}

		/// <summary>
		/// シーンからのリザルトを受け取る
		/// </summary>
		/// <param name="prevSceneID">Previous scene I.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		/// <param name="res">Res.</param>
		private void ReceiveResult(string prevSceneID, string resultSceneId, SortFilter.Result res)
		{
			// Setting the index saves it to preferences if it changed, before the order is
			// applied.
			this.model_.SortIndex = (Model.Sort)res.sortIndex;
			this.model_.SetOrder(res.ascend);
			// The re-sort takes effect in the view when OnStart runs again after the dialog
			// closes.
			this.model_.SortExec();
		}
	}

}
