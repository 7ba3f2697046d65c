/*
 * Runs in-app purchasing as a state machine held in mode_ and stepped once per frame by Update.
 * Setup fills products_ from the server product list, then sets up the native store and asks it
 * for product data; the manager is prepared once the store has answered. A purchase holds
 * purchasingProductId_ as a one-at-a-time lock, gets a uniq_id from the server through the
 * injected httpRequestFunc_, may wait for parental confirmation, and then hands the product to the
 * store. Every transaction id the store reports goes through AddTransaction into transactions_,
 * and its receipt is sent to the server; the store transaction is finished only when the server
 * accepts the receipt.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.HttpRequest.InAppPurchase;

namespace TALVORA.InAppPurchase {

/// <summary>
/// アプリ内課金の管理
///   初期化 : サーバーの商品一覧(CpProductList) → ストアの初期化(NativePlugin.Create) →
///            ストアの商品情報(RequestProductsData) が揃えば準備完了。
///   購入   : StartIapPurchase でサーバーから uniq_id をもらいストアに購入を頼む。保護者の同意が
///            要る時( need_parental_confirm )は確認(PurchaseConfirmDelegate)の後 ConfirmIapUnderAge で
///            サーバーに認められてから。ストアから成功が届いたらレシートを CompleteIapPurchase で
///            サーバーに送り、認められた時だけ成功(PurchaseSuccessDelegate)にする。
///            ストアで買われなかった購入は AbortIapPurchase でサーバーに知らせる。
///   ストアからの知らせは、InitInfo で名前を渡したこのオブジェクトの OnXxx で受ける。
/// </summary>
public class Manager : Singleton<Manager> {

	/// <summary>
	/// One entry from the server product list; store_view_price is filled in later by
	/// OnUpdateProductList, and only when the store reports the product as valid.
	/// </summary>
	public class ProductInfo {
		public int product_type_id;
		public string product_id;
		public string name;
		public int price;
		public int add_cp_buy;
		public int add_cp_free;
		public int google_promo_flg;
		/// <summary>
		/// ストアの表示価格( ストアの商品情報が届くまで空 )
		/// </summary>
		public string store_view_price = string.Empty;
	}

	/// <summary>
	/// Identifiers sent with the server requests here; StartInitialize replaces the whole object.
	/// </summary>
	public class PurchaseConfig {
		public int language;
		public int platform_id;
		public int store_id;
		public string bundle_id;
	}

	/// <summary>
	/// Reason given to PurchaseAbortedCallback when a purchase does not go ahead: BLOCKED when one
	/// is already running, the manager is not prepared or the store refuses, ABORTED on denial or
	/// store failure, DEFERRED when the store defers.
	/// </summary>
	public enum PURCHASE_START_RESULT {
		SUCCESS,
		ABORTED,
		DEFERRED,
		BLOCKED,
		FAILED,
	}

	/// <summary>
	/// Setup runs None, ProductList, StoreSetup, StoreProducts, Prepared; SetupFailed is reached
	/// from a failed product list or a store setup failure, and RequestProductsDataExternal goes
	/// back to ProductList.
	/// </summary>
	private enum State {
		None,
		ProductList,
		StoreSetup,
		StoreProducts,
		Prepared,
		SetupFailed,
	}

	/// <summary>
	/// The caller's HTTP layer: it takes a request and a callback with the response, res_code (0 is
	/// treated as success here) and an error message, plus retry and log flags; only Abort passes
	/// retry as false.
	/// </summary>
	public delegate void HttpRequestDelegate(Request req, Action<Response, int, string> finished, bool retry, bool disableLog);
	public delegate void ConfirmAcceptDelegate(string uniq_id);
	public delegate void ConfirmDenyDelegate(string uniq_id);

	/// <summary>
	/// Raised after the server accepts a receipt, with the transaction info and the cp and
	/// cp_destination values of the reply.
	/// </summary>
	public Action<NativePlugin.TransactionInfo?, int, int> PurchaseSuccessDelegate;
	/// <summary>
	/// The transaction info is non-null only when a receipt upload fails; res_code is -1 when the
	/// store has no info for a transaction id.
	/// </summary>
	public Action<NativePlugin.TransactionInfo?, int, Exception> PurchaseErrorDelegate;
	/// <summary>
	/// Raised when the server sets need_parental_confirm; the handler must call the accept delegate
	/// (ConfirmUnderAge) or the deny delegate (DenyPurchase) with the uniq_id, and
	/// purchasingProductId_ stays set meanwhile.
	/// </summary>
	public Action<NativePlugin.ProductInfo, string, ConfirmAcceptDelegate, ConfirmDenyDelegate> PurchaseConfirmDelegate;
	public Action<NativePlugin.TransactionInfo?, PURCHASE_START_RESULT> PurchaseAbortedCallback;
	public Action<string> SetupFailedCallback;

	/// <summary>
	/// 復帰時にストアの未処理の購入を調べるか
	/// </summary>
	public bool QueryPurchaseOnResume { get; set; }

	/// <summary>
	/// Created in OnSingletonAwake and advanced each frame by Update.
	/// </summary>
	private Mode mode_;
	private PurchaseConfig config_ = new PurchaseConfig();
	/// <summary>
	/// Null until StartInitialize; every server call in this class goes straight through it.
	/// </summary>
	private HttpRequestDelegate httpRequestFunc_ = null;
	private List<ProductInfo> products_ = new List<ProductInfo>();
	/// <summary>
	/// Ids whose receipt is on its way to the server; an id leaves when the server answers or when
	/// the store has no info for it.
	/// </summary>
	private List<string> transactions_ = new List<string>();
	/// <summary>
	/// Non-null while a purchase is running, so SelectProduct answers BLOCKED; failure, denial,
	/// deferral, store refusal and store success all clear it.
	/// </summary>
	private string purchasingProductId_ = null;

	#region public

	/// <summary>
	/// Config and delegate are stored before the state changes, because the product list request
	/// reads both.
	/// </summary>
	public void StartInitialize(PurchaseConfig config, HttpRequestDelegate httpRequestFunc) {
		config_ = config;
		httpRequestFunc_ = httpRequestFunc;
		mode_.set(State.ProductList);
	}

	public bool IsPrepared() {
		return mode_.isState(State.Prepared);
	}

	public bool IsSetupFailed() {
		return mode_.isState(State.SetupFailed);
	}

	/// <summary>
	/// 準備済みの時の再開( ストアに残っている購入を調べ直す )
	/// </summary>
	public void Restart() {
		// Ids already in transactions_ are skipped by AddTransaction, so repeated calls do not
		// resend receipts that are still in flight.
		QueryTransactions();
	}

	/// <summary>
	/// サーバーでの処理が終わっていない購入の数
	/// </summary>
	public int GetLeftTransactionNum() {
		return transactions_.Count;
	}

	/// <summary>
	/// The list is new but holds the same ProductInfo objects, so later price updates show through
	/// it.
	/// </summary>
	public void GetProductInfo(ref List<ProductInfo> list) {
		list = new List<ProductInfo>(products_);
	}

	/// <summary>
	/// 商品情報を取り直す( 初期化失敗からの再試行 )
	/// </summary>
	public void RequestProductsDataExternal() {
		// Fetches the product list again; products_ is cleared and refilled only if the server
		// answers successfully.
		mode_.set(State.ProductList);
	}

	/// <summary>
	/// 購入の開始
	/// </summary>
	public void SelectProduct(string productId) {
		// A refused start makes no server call and leaves the lock as it is.
		if (!IsPrepared() || purchasingProductId_ != null) {
			Aborted(null, PURCHASE_START_RESULT.BLOCKED);
			return;
		}
		// Taken before the request goes out, so a second SelectProduct during the round trip is
		// blocked.
		purchasingProductId_ = productId;
		httpRequestFunc_(StartIapPurchaseGoogleRequest.Create(config_.language, config_.platform_id, config_.store_id, config_.bundle_id, productId),
			(Response res, int res_code, string error_msg) => {
				StartIapPurchaseGoogleResponse r = res as StartIapPurchaseGoogleResponse;
				// A server error or a reply of the wrong type releases the lock through Failed.
				if (res_code != 0 || r == null) {
					Failed(res_code, error_msg);
					return;
				}
				NativePlugin.ProductInfo pinfo = new NativePlugin.ProductInfo();
				// pinfo is only used by the confirmation handler.
				NativePlugin.GetProductInfo(productId, ref pinfo);
				// Confirmation happens only when the server asks for it and a handler is set; with
				// no handler the purchase goes straight to the store.
				if (r.need_parental_confirm != 0 && PurchaseConfirmDelegate != null) {
					PurchaseConfirmDelegate(pinfo, r.uniq_id, ConfirmUnderAge, DenyPurchase);
				} else {
					AcceptPurchase(r.uniq_id);
				}
			}, true, false);
	}

	/// <summary>
	/// 年齢の登録( 購入上限が決まる )
	/// </summary>
	public void SetAgeRestriction(int year, int month, int day, Action<bool, int, int> callback) {
		// The callback gets success, res_code, and the limit from the reply (0 when there is no
		// reply object).
		httpRequestFunc_(UserAgeChangeExecRequest.Create(year, month, day),
			(Response res, int res_code, string error_msg) => {
				UserAgeChangeExecResponse r = res as UserAgeChangeExecResponse;
				if (callback != null) {
					callback(res_code == 0 && r != null, res_code, r != null ? r.limit : 0);
				}
			}, true, false);
	}

	#endregion

	#region store callbacks

	public void OnSetupFinished(string message) {
		// A setup message that arrives in any other state is ignored.
		if (mode_.isState(State.StoreSetup)) {
			mode_.set(State.StoreProducts);
		}
	}

	/// <summary>
	/// Also used for a failed product list request, so SetupFailedCallback may receive a server
	/// error message.
	/// </summary>
	public void OnSetupFailed(string message) {
		mode_.set(State.SetupFailed);
		if (SetupFailedCallback != null) {
			SetupFailedCallback(message);
		}
	}

	public void OnUpdateProductList(string json) {
		// Prices are refreshed on every delivery, whatever the state.
		NativePlugin.UpdateProductList(json);
		foreach (var p in products_) {
			NativePlugin.ProductInfo pinfo = new NativePlugin.ProductInfo();
			NativePlugin.GetProductInfo(p.product_id, ref pinfo);
			if (pinfo.valid) {
				p.store_view_price = pinfo.price;
			}
		}
		// Only a delivery made in StoreProducts moves the manager to Prepared.
		if (mode_.isState(State.StoreProducts)) {
			mode_.set(State.Prepared);
		}
	}

	public void OnPurchaseSuccess(string transactionId) {
		// The lock is released first; the receipt is then sent by AddTransaction.
		purchasingProductId_ = null;
		AddTransaction(transactionId);
	}

	/// <summary>
	/// Restored and detected purchases leave the lock untouched.
	/// </summary>
	public void OnPurchaseRestore(string transactionId) {
		AddTransaction(transactionId);
	}

	public void OnPurchaseDetected(string transactionId) {
		AddTransaction(transactionId);
	}

	public void OnPurchaseFailure(string message) {
		// A store failure is treated as a denial: the lock is released and the abort is reported
		// to the server with ABORTED.
		DenyPurchase(null);
	}

	public void OnPurchaseDeferred(string message) {
		// A deferral is not reported to the server; only the callback fires.
		purchasingProductId_ = null;
		Aborted(null, PURCHASE_START_RESULT.DEFERRED);
	}

	#endregion

	#region state

	/// <summary>
	/// Each X_Init method is named after a State value, and nothing in this class calls them
	/// directly.
	/// </summary>
	private void ProductList_Init() {
		httpRequestFunc_(CpProductListRequest.Create(config_.language, config_.platform_id, config_.store_id),
			(Response res, int res_code, string error_msg) => {
				CpProductListResponse r = res as CpProductListResponse;
				if (res_code != 0 || r == null) {
					OnSetupFailed(error_msg);
					return;
				}
				// Cleared only on success, so a failed request keeps the previous list.
				products_.Clear();
				if (r.product_list != null) {
					foreach (var d in r.product_list) {
						// Null entries from the server are skipped.
						if (d == null) {
							continue;
						}
						products_.Add(new ProductInfo() {
							product_type_id = d.product_type_id,
							product_id = d.product_id,
							name = d.item_name,
							price = d.price,
							add_cp_buy = d.add_cp_buy,
							add_cp_free = d.add_cp_free,
							google_promo_flg = d.google_promo_flg,
						});
					}
				}
				mode_.set(State.StoreSetup);
			}, true, false);
	}

	/// <summary>
	/// The store answers by sending messages to this object's name and to these method names, so
	/// renaming either stops the notifications.
	/// </summary>
	private void StoreSetup_Init() {
		NativePlugin.InitInfo info = new NativePlugin.InitInfo();
		info.gameObjectName = gameObject.name;
		info.cbSetupFinished = "OnSetupFinished";
		info.cbSetupFailed = "OnSetupFailed";
		info.cbUpdateProductList = "OnUpdateProductList";
		info.cbPurchaseSuccess = "OnPurchaseSuccess";
		info.cbPurchaseFailure = "OnPurchaseFailure";
		info.cbPurchaseRestore = "OnPurchaseRestore";
		info.cbPurchaseDeferred = "OnPurchaseDeferred";
		info.cbPurchaseDetected = "OnPurchaseDetected";
		info.queryPurchaseOnResume = QueryPurchaseOnResume;
		NativePlugin.Create(info);
	}

	/// <summary>
	/// Every product id is registered before the single data request; the answer comes back as
	/// OnUpdateProductList.
	/// </summary>
	private void StoreProducts_Init() {
		foreach (var p in products_) {
			NativePlugin.AddProductID(p.product_id);
		}
		NativePlugin.RequestProductsData();
	}

	/// <summary>
	/// On reaching Prepared, purchases the store still holds are sent to the server.
	/// </summary>
	private void Prepared_Init() {
		QueryTransactions();
	}

	#endregion

	#region purchase

	/// <summary>
	/// If the lock was released meanwhile, for example by a denial or a failure, nothing is sent to
	/// the store.
	/// </summary>
	private void AcceptPurchase(string uniq_id) {
		string productId = purchasingProductId_;
		if (productId == null) {
			return;
		}
		// On a store refusal the abort goes to the server with an empty transaction id, and
		// BLOCKED is reported once the server answers.
		if (!NativePlugin.SelectProduct(productId, uniq_id)) {
			purchasingProductId_ = null;
			Abort(productId, string.Empty, PURCHASE_START_RESULT.BLOCKED);
		}
	}

	/// <summary>
	/// 保護者の同意をサーバーに確かめてから購入( 認められなければ購入しない )
	/// </summary>
	private void ConfirmUnderAge(string uniq_id) {
		httpRequestFunc_(ConfirmIapUnderAgeRequest.Create(uniq_id),
			(Response res, int res_code, string error_msg) => {
				ConfirmIapUnderAgeResponse r = res as ConfirmIapUnderAgeResponse;
				if (res_code != 0 || r == null) {
					Failed(res_code, error_msg);
					return;
				}
				// Uses the uniq_id from the server reply rather than the argument.
				AcceptPurchase(r.uniq_id);
			}, true, false);
	}

	private void Failed(int res_code, string error_msg) {
		purchasingProductId_ = null;
		if (PurchaseErrorDelegate != null) {
			PurchaseErrorDelegate(null, res_code, new Exception(error_msg));
		}
	}

	private void DenyPurchase(string uniq_id) {
		string productId = purchasingProductId_;
		purchasingProductId_ = null;
		Abort(productId, string.Empty, PURCHASE_START_RESULT.ABORTED);
	}

	/// <summary>
	/// PurchaseAbortedCallback fires once the server answers, whatever the result.
	/// </summary>
	private void Abort(string productId, string transactionId, PURCHASE_START_RESULT result) {
		httpRequestFunc_(AbortIapPurchaseGoogleRequest.Create(config_.language, config_.platform_id, config_.store_id, config_.bundle_id, productId, transactionId),
			(Response res, int res_code, string error_msg) => {
				Aborted(null, result);
			}, false, false);
	}

	private void Aborted(NativePlugin.TransactionInfo? tinfo, PURCHASE_START_RESULT result) {
		if (PurchaseAbortedCallback != null) {
			PurchaseAbortedCallback(tinfo, result);
		}
	}

	/// <summary>
	/// ストアに残っている購入をすべて処理待ちにする
	/// </summary>
	private void QueryTransactions() {
		// The store's transactions are read by index, from 0 to num - 1.
		uint num = NativePlugin.GetTransactionNum();
		for (int i = 0; i < num; i++) {
			AddTransaction(NativePlugin.GetTransactionID(i));
		}
	}

	private void AddTransaction(string transactionId) {
		// Empty ids and ids already in flight are ignored.
		if (string.IsNullOrEmpty(transactionId) || transactions_.Contains(transactionId)) {
			return;
		}
		transactions_.Add(transactionId);
		Complete(transactionId);
	}

	/// <summary>
	/// レシートをサーバーに送る( サーバーが認めた時だけ成功 )
	/// </summary>
	private void Complete(string transactionId) {
		NativePlugin.TransactionInfo info = new NativePlugin.TransactionInfo();
		// If the store has no info, the id is dropped and -1 is reported without any server call.
		if (!NativePlugin.GetTransactionInfo(transactionId, ref info)) {
			transactions_.Remove(transactionId);
			if (PurchaseErrorDelegate != null) {
				PurchaseErrorDelegate(null, -1, new Exception("no transaction : " + transactionId));
			}
			return;
		}

		httpRequestFunc_(CompleteIapPurchaseGoogleRequest.Create(config_.language, config_.platform_id, config_.store_id, config_.bundle_id, info.transactionID, info.receipt, 0),
			(Response res, int res_code, string error_msg) => {
				// The id is removed whatever the outcome, so a rejected receipt can be sent again
				// by a later QueryTransactions or store notification.
				transactions_.Remove(transactionId);
				CompleteIapPurchaseGoogleResponse r = res as CompleteIapPurchaseGoogleResponse;
				if (res_code != 0 || r == null) {
					if (PurchaseErrorDelegate != null) {
						PurchaseErrorDelegate(info, res_code, new Exception(error_msg));
					}
					return;
				}
				// The store transaction is finished only after the server accepts it; an
				// unaccepted purchase stays in the store and is picked up again later.
				NativePlugin.FinishTransaction(transactionId);
				if (PurchaseSuccessDelegate != null) {
					PurchaseSuccessDelegate(info, r.cp, r.cp_destination);
				}
			}, true, false);
	}

	#endregion

	/// <summary>
	/// mode_ must exist before the first Update, which steps it.
	/// </summary>
	protected override void OnSingletonAwake() {
		mode_ = Mode.create<State>(this);
		mode_.set(State.None);
	}

	void Update() {
		mode_.proc();
	}
}

}
