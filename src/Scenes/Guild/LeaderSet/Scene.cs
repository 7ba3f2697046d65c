using Peltevex.Common.Scene;
using UnityEngine;

namespace Peltevex.Scenes.Guild.LeaderSet
{
	/// <summary>
	/// シーンクラス
	/// </summary>
	public class Scene : Base
	{
		/// <summary>
		/// コントロール
		/// </summary>
		private Control control_;

		/// <summary>
		/// モデル
		/// </summary>
		private Model model_;

		/// <summary>
		/// リザルト
		/// </summary>
		private Result result_;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInitScene()
		{
			// The view is not built here but in OnStartScene through Control.OnStart.
			this.control_.OnInit();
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
			// Back input is enabled together with the control handlers and disabled with them in
			// OnStopControl.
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
			// Clears the UI group the view and info panel were registered under.
			TALVORA.uGUI.Manager.ClearGroup("guild_member");
		}

		/// <summary>
		/// 戻る
		/// </summary>
		public override void OnBackScene()
		{
			// Going back hands the result to the previous scene; it may still be unset if no
			// leader change happened.
			Sys.Scene.Manager.Back(this.result_);
		}

		/// <summary>
		/// 次のシーン
		/// </summary>
		/// <param name="sceneId">Scene identifier.</param>
		/// <param name="attr">Attr.</param>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// With no scene id this returns to the previous scene with the result instead of
			// changing scene.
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
			// Initialize runs first, since it sorts the members with the saved order key before
			// the guild id and cap are set.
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
			// The dialog's index is cast straight to Sort, so its item order must match sortItems.
			this.model_.SortIndex = (Model.Sort)res.sortIndex;
			this.model_.SetOrder(res.ascend);
			// SortExec re-sorts the list; Control.OnStart then sees isSort and refreshes the view.
			this.model_.SortExec();
		}

	}

}
