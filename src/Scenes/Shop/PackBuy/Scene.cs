/*
 * Scene for the pack purchase screen. It passes lifecycle calls to Control, with back enabled only
 * while control is active. ReceiveArgument copies the item and the trade flag into the model, and
 * is_home decides whether the voice cue sheet is added at start and removed at destroy. Back
 * navigation first asks Control.OnBack and leaves with result_ only when no purchase dialog is
 * open.
 */
using Peltevex.Sys;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Shop.PackBuy
{
	public class Scene : Base
	{
		#region フィールド
		private Control control_;                // コントロール
		private Model model_;                    // モデル
		private Result result_;                  // リザルト

		private bool is_home;
		#endregion
		#region 関数
		/// <summary>
		/// 初期化シーン
		/// </summary>
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		/// <summary>
		/// シーン開始処理
		/// </summary>
		public override void OnStartScene()
		{
			if (is_home)
			{
				// ホームから来たんだったら
				Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);
			}

			control_.OnStart();
		}

		/// <summary>
		/// コントロール開始
		/// </summary>
        public override void OnStartControl()
        {
			// Back is enabled together with the control handlers, so the back key works only while
			// the view accepts input.
			enableBack = true;
			control_.StartControl();
        }

        /// <summary>
        /// コントロール停止
        /// </summary>
        public override void OnStopControl()
        {
		    enableBack = false;
			control_.StopControl();
        }

        /// <summary>
        /// 引継ぎ準備終了
        /// </summary>
        /// <param name="isNextAddScene">次に加算ロードするかどうか</param>
        public override void OnPrepareEndScene(bool isNextAddScene)
        {
        }

        /// <summary>
        /// 引継ぎ準備終了待ち
        /// </summary>
        public override void OnPrepareEndSceneWait()
        {

        }

        /// <summary>
        /// 終了
        /// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		/// <summary>
		/// シーン破棄上書き
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			if (is_home)
			{
				// ホームから来たんだったら
				Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);
			}

            // Destroys UI created under the shop_pack_buy group, the group name the offer view and
            // payment dialog were given.
            TALVORA.uGUI.Manager.ClearGroup("shop_pack_buy");
		}

		#region 汎用
		/// <summary>
		/// 戻る
		/// </summary>
		public override void OnBackScene()
		{
            // A false return means a reward or offer dialog used the back press, so the scene
            // stays.
            if (control_.OnBack())
            {
                Sys.Scene.Manager.Back(result_);
            }
		}

		/// <summary>
		/// 次のシーン
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// With no scene id the scene returns to its caller with result_; with an id it changes
			// to that scene.
			if (string.IsNullOrEmpty(sceneId)) { Sys.Scene.Manager.Back(result_); }
			else { Sys.Scene.Manager.Change(sceneId, attr); }
		}

		/// <summary>
		/// シーン追加
		/// </summary>
		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		#endregion
		#endregion
		#region プライベート関数
		/// <summary>
		/// 引数受け取り
		/// </summary>
		/// <param name="prevSceneId">前のシーンのシーンＩＤ</param>
		/// <param name="arg">引数</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
        {
			model_.item = arg.item;
			model_.is_trade = arg.is_trade;
			is_home = arg.is_home;
        }
        #endregion
	}
}
