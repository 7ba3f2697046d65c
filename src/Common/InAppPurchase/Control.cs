/*
 * Drives in-app purchasing on top of the TALVORA purchase manager singleton. OnStart moves a
 * per-frame state machine through three phases: setup, a wait that polls for readiness or setup
 * failure, and a drain of leftover transactions. After the drain, IsPurchaseReady is set and
 * Model.productList is refreshed. OnBuy hands a product id to the manager, and the outcome returns
 * through static handlers registered during setup, which report to onFinished. Products flagged
 * google_promo_flg 1 instead queue a reward name in promoRewardList_, shown one dialog at a time
 * while IsPromoShow allows it.
 */
using Peltevex.Http.Offer;

namespace Peltevex.Common.InAppPurchase {
	/// <summary>
	/// アプリ内課金制御クラス
	/// </summary>
	public class Control : UnityEngine.MonoBehaviour {
		/// <summary>
		/// 状態
		/// </summary>
		private enum State {
			None,                       // 何もしていない
			IapInit,                    // 課金機能初期化
			IapInitWait,                // 課金機能初期化待ち
			IapCheckUnprocessedTransaction, // 未処理チェック
			IapSetupFailed,             // Setup失敗
		}
		
		/// <summary>
		/// ガチャ割引情報の受信
		/// </summary>
		public static SCOfferGacha ofr_gch   = null;
		public static SCOfferGachaNext ofr_gch_next = null;

		/// <summary>
		/// プロモ報酬リスト
		/// </summary>
		public static System.Collections.Generic.List<string> promoRewardList_ = new System.Collections.Generic.List<string>();
		/// <summary>
		/// プロモ表示ダイアログ
		/// </summary>
		public static Common.UI.Dialog.Control promoDlg_ = null;

		// プロモ表示許可
		private static bool isPromoShow_ = true;
		
		// ステート管理
		private static TALVORA.Common.Mode mode;

		/// <summary>
		/// 購入結果通知コールバック
		/// </summary>
		public static System.Action<bool, int> onFinished;

		// 購入完了判定
		public static System.Boolean IsPurchaseReady { get; set; }
		// 初期化失敗判定
		public static System.Boolean IsSetupFailed { get; private set; }
		// 再取得リクエスト
		public static bool SetupRetryRequest { get; set; }

		// 通常表示が許可された時点で表示処理
		public static bool IsPromoShow {
			get { return isPromoShow_; }

			// Any assignment calls ShowPromoDlg. Setting true flushes rewards queued while display
			// was blocked; setting false only stops further dialogs from opening.
			set {
				isPromoShow_ = value;
				ShowPromoDlg();
			}
		}

		/// <summary>
		/// 開始
		/// </summary>
		public static void OnStart() {
			// 課金イニシャライズ
			mode.set(State.IapInit);
		}

		/// <summary>
		/// 年齢入力
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		/// <param name="callback">完了時に呼び出すコールバック</param>
		public static void OnAgeEntry(int year, int month, System.Action<bool, int> callback) {
			// Context is updated only on success, but callback gets success and res_code either
			// way. A null callback is allowed.
			TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.SetAgeRestriction(year, month, 1, (bool success, int res_code, int limit) =>
			{
				if (success) {
					Peltevex.Common.Context.isAgeEntry = true;
					Peltevex.Common.Context.purchaseLimit = limit;
				}

				if (callback != null) {
					callback(success, res_code);
				}
			});
		}

		/// <summary>
		/// 購入
		/// </summary>
		/// <param name="productId">購入したい商品のID</param>
		public static void OnBuy(string productId) {
			// No result is returned here; it comes back through the delegates attached in
			// IapInit_Proc.
			TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.SelectProduct(productId);
		}
		
		/// <summary>
		/// IAP初期化イン
		/// </summary>
		private void IapInit_Init() {	
			// Resumeするタイミングで、トランザクションのクエリーをするか（自動検知）
			TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.QueryPurchaseOnResume = true;
			
			// base64 encoded public key
			TALVORA.InAppPurchase.NativePlugin.SetGooglePublicKey(Static.base64EncodedPublicKey);
		}
		
		/// <summary>
		/// IAP初期化プロセス
		/// </summary>
		private void IapInit_Proc() {
			// Delegates are attached only in the not-yet-prepared branch, so an OnStart after a
			// successful setup restarts the manager without registering each handler a second
			// time.
			if (TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.IsPrepared()) {
				
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.Restart();
				mode.set(State.IapCheckUnprocessedTransaction);
				
			} else {
				
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.StartInitialize(GetPurchaseConfig(), Peltevex.Sys.Plugin.Connect.Request);
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.PurchaseSuccessDelegate += PurchaseSuccessCallback;
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.PurchaseErrorDelegate += PurchaseFailedCallback;
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.PurchaseConfirmDelegate += PurchaseConfirmCallback;
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.PurchaseAbortedCallback += PurchaseAbortedCallback;
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.SetupFailedCallback += SetupFailedCallback;
				mode.set(State.IapInitWait);
				
			}
		}
		
		/// <summary>
		/// IAP初期化アウト
		/// </summary>
		private void IapInit_Term() {

		}
		
		/// <summary>
		/// IAP初期化待チイン
		/// </summary>
		private void IapInitWait_Init() {
			
		}
		
		/// <summary>
		/// IAP初期化待チプロセス
		/// </summary>
		private void IapInitWait_Proc() {
			if (TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.IsPrepared()) {
				
				mode.set(State.IapCheckUnprocessedTransaction);
				
			} else if (TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.IsSetupFailed()) {
				
				// IsSetupFailed has a private setter, so it is raised only here and cleared only
				// by the retry in IapSetupFailed_Proc.
				IsSetupFailed = true;
				mode.set(State.IapSetupFailed);
				
			}
		}
		
		/// <summary>
		/// IAP初期化待チアウト
		/// </summary>
		private void IapInitWait_Term() {
			
		}
		
		/// <summary>
		/// 未処理チェックプロセス
		/// </summary>
		private void IapCheckUnprocessedTransaction_Proc() {
			// The machine stays here and re-checks every frame until GetLeftTransactionNum reaches
			// zero or below; only then does IsPurchaseReady turn true and the product list get
			// copied into the Model cache.
			if (TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.GetLeftTransactionNum() <= 0) {
				// 初期化完了、商品取得準備が整いました
				IsPurchaseReady = true;
				// 商品情報を最新に
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.GetProductInfo(ref Model.productList);

				mode.set(State.None);
			}
		}

		/// <summary>
		/// IAP初期化失敗時イン
		/// </summary>
		private void IapSetupFailed_Init() {
			
		}
		
		/// <summary>
		/// IAP初期化失敗時プロセス
		/// </summary>
		private void IapSetupFailed_Proc() {
			// リトライ対応
			if (SetupRetryRequest) {
				// Both flags are cleared first, so one SetupRetryRequest triggers one retry. The
				// machine returns to IapInitWait, not IapInit, so StartInitialize and the delegate
				// subscriptions are not repeated.
				IsSetupFailed         = false;
				SetupRetryRequest     = false;
				
				// まずはCP版商品から再取得
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.RequestProductsDataExternal();
				
				// 復帰
				mode.set(State.IapInitWait);
			}
		}
		
		/// <summary>
		/// IAP初期化失敗時の後処理
		/// </summary>
		private void IapSetupFailed_Term() {
			
		}


		/// <summary>
		/// 購入確認コールバック
		/// </summary>
		private static void PurchaseConfirmCallback(TALVORA.InAppPurchase.NativePlugin.ProductInfo pinfo, string uniq_id, TALVORA.InAppPurchase.Manager.ConfirmAcceptDelegate acceptDlgt, TALVORA.InAppPurchase.Manager.ConfirmDenyDelegate denyDlgt) {
			// Every confirmation is accepted at once with its uniq_id, without prompting.
			acceptDlgt(uniq_id);
		}
		
		/// <summary>
		/// 購入成功コールバック
		/// </summary>
		private static void PurchaseSuccessCallback( System.Nullable<TALVORA.InAppPurchase.NativePlugin.TransactionInfo> tinfo, int cp, int destination){
			// A promo product returns early, so for it onFinished, SetCp and TrackPurchase are all
			// skipped. Other products report success, show the purchase_success dialog and then
			// store cp.
			TALVORA.InAppPurchase.Manager.ProductInfo productInfo = GetPromoInfo(tinfo);
			if (productInfo != null) {
				// プロモ表示待ち
				promoRewardList_.Add(productInfo.name);
				ShowPromoDlg();
				return;
			}
			else {
				if (onFinished != null) {
					onFinished(true, 0);
				}

				new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("purchase_success"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
			}

			Peltevex.Game.PlayerInfo.Model.SetCp(cp);
			// Tracking needs a transaction: when tinfo is null, no price lookup or purchase event
			// happens. Each event counts a quantity of 1.
			if (tinfo.HasValue) {
				TALVORA.InAppPurchase.NativePlugin.ProductInfo info = new TALVORA.InAppPurchase.NativePlugin.ProductInfo();
				TALVORA.InAppPurchase.NativePlugin.GetProductInfo(tinfo.Value.productID, ref info);
				EventTrackerPluginManager.TrackPurchase(info.productID, info.currencyCode, info.amount, 1);
			}
		}
		
		/// <summary>
		/// 購入失敗コールバック
		/// </summary>
		private static void PurchaseFailedCallback(System.Nullable<TALVORA.InAppPurchase.NativePlugin.TransactionInfo> tinfo, int error_code, System.Exception exception) {
			if (onFinished != null) {
				onFinished(false, error_code);
			}
		}
		
		/// <summary>
		/// 購入キャンセルコールバック
		/// </summary>
		private static void PurchaseAbortedCallback(System.Nullable<TALVORA.InAppPurchase.NativePlugin.TransactionInfo> tinfo, TALVORA.InAppPurchase.Manager.PURCHASE_START_RESULT res) {
			// Only ABORTED, DEFERRED and BLOCKED reach onFinished, always as failure with code 0;
			// any other start result sends no notification.
			if (res == TALVORA.InAppPurchase.Manager.PURCHASE_START_RESULT.ABORTED ||
			    res == TALVORA.InAppPurchase.Manager.PURCHASE_START_RESULT.DEFERRED ||
			    res == TALVORA.InAppPurchase.Manager.PURCHASE_START_RESULT.BLOCKED) {

				if (onFinished != null) {
					onFinished(false, 0);
				}
			}
		}
		
		/// <summary>
		/// 初期化失敗時のコールバック
		/// </summary>
		private static void SetupFailedCallback(string message) {
		}

		/// <summary>
		/// 課金設定取得
		/// </summary>
		/// <returns></returns>
		private static TALVORA.InAppPurchase.Manager.PurchaseConfig GetPurchaseConfig() {
			TALVORA.InAppPurchase.Manager.PurchaseConfig config = new TALVORA.InAppPurchase.Manager.PurchaseConfig();

			config.language = Static.LanguageServerCode;
			config.platform_id = 2;
			config.store_id = 2;
			config.bundle_id = BundleVersion.GetBundleIdentifier();		// ストア固有の一意な識別子

			return config;
		}

		/// <summary>
		/// プロモーション取得
		/// </summary>
		/// <param name="tinfo">トランザクション情報</param>
		/// <returns>プロモ情報</returns>
		static TALVORA.InAppPurchase.Manager.ProductInfo GetPromoInfo(System.Nullable<TALVORA.InAppPurchase.NativePlugin.TransactionInfo> tinfo) {
			// A null transaction yields null, which PurchaseSuccessCallback handles as a normal
			// non-promo purchase.
			if(!tinfo.HasValue) {
				return null;
			}

			return GetPromoInfo(tinfo.Value.productID);
		}

		/// <summary>
		/// プロモーション取得
		/// </summary>
		/// <param name="productId">プロダクトID</param>
		/// <returns>プロモ情報</returns>
		static TALVORA.InAppPurchase.Manager.ProductInfo GetPromoInfo(string productId) {
			System.Collections.Generic.List<TALVORA.InAppPurchase.Manager.ProductInfo> productList = Model.productList;
			// When the Model cache is still empty, the manager is asked to fill the local list
			// reference, so the lookup is not made against an empty list.
			if (Model.productList.Count <= 0) {
				TALVORA.Common.Singleton<TALVORA.InAppPurchase.Manager>.Instance.GetProductInfo(ref productList);
			}

			// Both the promo flag and the id must match. List.Find returns null when nothing does,
			// which marks the purchase as non-promo.
			return productList.Find((TALVORA.InAppPurchase.Manager.ProductInfo _info) =>
			{
				return (_info.google_promo_flg == 1) && (_info.product_id == productId);
			});
		}

		/// <summary>
		/// プロモダイアログ表示
		/// </summary>
		static void ShowPromoDlg() {
			// At most one promo dialog is open at a time. Closing it removes the shown entry and
			// calls back in, so with two queued names the second opens right after the first
			// closes, and the chain stops when the list is empty.
			if (!IsPromoShow) {
				return;
			}

			if (promoDlg_ != null) {
				// プロモ表示中
				return;
			}

			if (promoRewardList_.Count <= 0) {
				// プロモ報酬なし
				return;
			}

			// The head stays queued until its dialog closes, so calls made while it is shown
			// cannot skip it.
			string name = promoRewardList_[0];
			promoDlg_ = new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("purchase_promo_success", name), null, (int _close) =>
			{
				promoRewardList_.RemoveAt(0);
				promoDlg_ = null;
				ShowPromoDlg();
			}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close);
		}

		/// <summary>
		/// アウェイク
		/// </summary>
		private void Awake() {
			// mode is static but created per instance here, so OnStart needs a Control that has
			// already awoken. Starting in None keeps the machine idle until OnStart.
			mode = TALVORA.Common.Mode.create<State>(this);
			mode.set(State.None);
			mode.enabledChangeStateLog = true;
		}

		/// <summary>
		/// スタート
		/// </summary>
		private void Start(){
			TALVORA.Common.Verbose<TALVORA.InAppPurchase.Verbose>.Enabled = false;
			TALVORA.Common.Verbose<TALVORA.Common.NativePlugin.Verbose>.Enabled = true;
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update() {
			// The polling states rely on this per-frame call to notice manager progress.
			mode.proc();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		private void OnDestroy() {
				
		}
	}
}
