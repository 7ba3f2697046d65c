/*
 * Main shop scene. On init it requests shop data and starts asset loading, and each is tracked by
 * a progress id so the scene waits for both. The response fills the model and stores the offer
 * gacha data on InAppPurchase.Control, where the pack purchase flow reads it. When the connection
 * has an error, the start, control and end steps return early. Results from the buy dialog, pack
 * purchase and special offer scenes each clear the recommend flag and copy isBuy into the model.
 */
using Peltevex.Sys;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Shop
{
    public class Scene : Base
	{
		#region フィールド
		private Control control_;                // コントロール
		private Model model_;                    // モデル
		private Result result_;                  // リザルト

		/// <summary>
		/// Progress ids are hashes of fixed names, so add, done and remove calls for the same task
		/// use the same key.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab = calcHash("ab");

		private Connect connect_				= new Connect();
		/// <summary>
		/// True when no shop request is in progress; Connect uses it to drop overlapping requests.
		/// </summary>
		private bool is_connect					= true;
		#endregion
		#region 関数
		/// <summary>
		/// 初期化シーン
		/// </summary>
		public override void OnInitScene()
		{
			// 初期化
			control_.OnInit();

			//通信リクエスト
			Connect();

			// AB
			LoadAB();
		}

		/// <summary>
		/// シーン開始処理
		/// </summary>
		public override void OnStartScene()
		{
			// After a connection error the scene does not start the view; the callback has already
			// sent the game back to the title.
			if (connect_.error == true)
			{
				return;
			}

			// セリフボイスリスト追加
			Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);

			// BGM再生
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_shop", false);

			control_.OnStart();
		}

		/// <summary>
		/// コントロール開始
		/// </summary>
        public override void OnStartControl()
        {
			if (connect_.error == true)
			{
				return;
			}

			enableBack = true;
			control_.StartControl();
        }

        /// <summary>
        /// コントロール停止
        /// </summary>
        public override void OnStopControl()
        {
			if (connect_.error == true)
			{
				return;
			}

			enableBack = false;
			control_.StopControl();
        }

		/// <summary>
		/// 終了
		/// </summary>
		public override void OnEndScene()
		{
			if (connect_.error == true)
			{
				return;
			}

			control_.OnEnd();
		}

		/// <summary>
		/// シーン破棄上書き
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			Game.Shop.BG.Remove();
			
            // セリフボイスリスト削除
			Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);

			TALVORA.uGUI.Manager.ClearGroup("shop");
		}
		#region 汎用
		/// <summary>
		/// 戻る
		/// </summary>
		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back(result_);
		}

		/// <summary>
		/// 次のシーン
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId)) { Sys.Scene.Manager.Back(result_); }
			else { Sys.Scene.Manager.Change(sceneId, attr); }
		}

		/// <summary>
		/// シーン追加
		/// </summary>
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		#endregion
		/// <summary>
		/// 通信
		/// </summary>
		public void ReConnect(System.Action onFinish)
		{
			Connect(onFinish);
		}
		#endregion
		#region プライベート関数

		/// <summary>
		/// 引数受け取り
		/// </summary>
		/// <param name="prevSceneId">前のシーンのシーンＩＤ</param>
		/// <param name="arg">引数</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
        {
			model_.is_move_boost	= arg.is_move_boost;
		}

		/// <summary>
		/// 初期通信
		/// </summary>
		private void Connect(System.Action onFinish = null)
		{
			// While a request is outstanding is_connect is false, so a second Connect or ReConnect
			// call returns without requesting.
			if (is_connect == false)
			{
				return;
			}

			addProgress(ProgressID_Connect);
			connect_.RequestShop((Http.Shop.ShopResponse _res) =>
			{
				if (_res != null)
				{
					// Banners, products and the recommended id go to the model first, before any
					// onFinish callback reads it.
					model_.Initialize(_res.banners, _res.product_items, _res.recommend_id);
					if (_res.usr != null)
					{
						Game.PlayerInfo.Model.SetCp(_res.usr.cp);
					}
					// Both current and next offer data are stored statically so the pack purchase
					// BuyDialog can read and update them.
					Common.InAppPurchase.Control.ofr_gch = _res.ofr_gch;
					Common.InAppPurchase.Control.ofr_gch_next = _res.next_ofr_gch;
					model_.igt = _res.igt;
					model_.is_ofr = _res.is_ofr;
					model_.is_new_ofr = _res.is_new_ofr;

					if (onFinish != null)
					{
						// onFinish runs only for a successful response; on failure the game
						// returns to the title instead.
						onFinish();
					}

					is_connect = true;
				}
				else
				{
					Common.Static.ReturnTitle();
				}
				// The progress entry is marked done and removed whether or not the response was
				// null.
				setDoneProgress(ProgressID_Connect);
				removeProgress(ProgressID_Connect);
			});
			is_connect = false;
		}

		/// <summary>
		/// AB読み込み
		/// </summary>
		private void LoadAB()
		{
			addProgress(ProgressID_Ab);
			// Serif data download is started before AbInitLoader.Setup, whose callback marks the
			// ab progress done even when _success is false.
			TALVORA.Ab.Manager.Download(Game.Facility.Serif.GetData(), null);

			Common.AbInitLoader.Setup((bool _success) =>
			{
				setDoneProgress(ProgressID_Ab);
			});
		}

		/// <summary>
		/// 確認画面から受け取る
		/// </summary>
		/// <param name="prevSceneId">遷移元のシーンId</param>
		/// <param name="resultSceneId">戻ってきたシーンId</param>
		/// <param name="_res">受け取る結果</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, BuyDialog.Result _res)
		{
			// Returning from a buy dialog clears the recommend flag and records whether something
			// was bought.
			model_.is_reccomend = false;
			model_.isBuy = _res.isBuy;
		}

		/// <summary>
		/// パック購入から受け取る
		/// </summary>
		/// <param name="prevSceneId">遷移元のシーンId</param>
		/// <param name="resultSceneId">戻ってきたシーンId</param>
		/// <param name="_res">受け取る結果</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, PackBuy.Result _res)
		{
			model_.is_reccomend = false;
			model_.isBuy = _res.isBuy;
		}

		/// <summary>
		/// スペシャルオファーから受け取る
		/// </summary>
		/// <param name="prevSceneId">遷移元のシーンId</param>
		/// <param name="resultSceneId">戻ってきたシーンId</param>
		/// <param name="_res">受け取る結果</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, SpecialOffer.Result _res)
		{
			model_.is_reccomend = false;
			model_.isBuy = _res.isBuy;
		}
		#endregion
	}
}
