/*
 * Wraps an Android billing plugin reached through AndroidJavaObject and keeps static state: queued
 * product IDs, received product details and a loaded flag. Create passes the callback names,
 * AddProductID queues IDs and RequestProductsData sends them as one comma-joined string.
 * UpdateProductList parses the JSON product reply into the details map, and GetProductInfo then
 * serves lookups from it. Purchases start with SelectProduct, are listed with GetTransactionNum
 * and GetTransactionID, are read with GetTransactionInfo and are consumed by FinishTransaction or
 * ForceFinishTransactionAll.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace TALVORA.InAppPurchase {

public class NativePlugin  {

	/// <summary>
	/// Inside this class the name Verbose binds to this nested type, so Create enables this one
	/// rather than the namespace-level class.
	/// </summary>
	public class Verbose : TALVORA.Common.Verbose<Verbose> {}

	/// <summary>
	/// プロダクト情報格納用構造体
	/// </summary>
	public struct ProductInfo
    {
        /// <summary>
        /// UpdateProductList sets this true for each entry it builds; GetProductInfo sets it false
        /// for unknown IDs.
        /// </summary>
        public bool     valid;
        public string   productID;
        public string   name;
        public string   price;
        public double   amount;
        public string   currencyCode;
    }

    public struct TransactionInfo
    {
		/// <summary>
		/// トランザクション識別文字列
		/// </summary>
        public string   transactionID;
		/// <summary>
		/// プロダクト識別文字列
		/// </summary>
        public string   productID;
		/// <summary>
		/// レシート文字列。GooglePlayの場合はJSON文字列。
		/// </summary>
        public string   receipt;
        public int      isBase64Encoded;

		/// <summary>
		/// データをクリアします。
		/// </summary>
        public void clear() {
            transactionID   = string.Empty;
            productID       = string.Empty;
            receipt         = string.Empty;
            isBase64Encoded = 0;
        }

		/// <summary>
		/// データが正常であるか判定します。
		/// </summary>
		/// <returns></returns>
        public bool isValid() {
            // Validity depends only on transactionID; the product ID and receipt are not checked.
            return !string.IsNullOrEmpty(transactionID);
        }
    }

    public struct InitInfo
    {
        public string   gameObjectName;
        public string   cbSetupFinished;
        public string   cbSetupFailed;
        public string   cbUpdateProductList;
        public string   cbPurchaseSuccess;
        public string   cbPurchaseFailure;
        public string   cbPurchaseRestore;
        public string   cbPurchaseDeferred;
        public string   cbPurchaseDetected;
	
        public bool     queryPurchaseOnResume;
    }

    /// <summary>
    /// productid_list holds IDs queued by AddProductID until RequestProductsData joins them, and
    /// Create empties it. productinfo_list maps product ID to details from UpdateProductList and is
    /// not cleared here, so entries from earlier replies persist. m_isloaded is false from a
    /// request until the next UpdateProductList.
    /// </summary>
    private static System.Collections.ArrayList productid_list 
	= new System.Collections.ArrayList();    private static Dictionary<string, ProductInfo> productinfo_list 
	= new Dictionary<string, ProductInfo>();	private static bool m_isloaded = false;
    /// <summary>
    /// The plugin object is looked up by class name on first access and cached; while the lookup
    /// returns null, it is retried on each access.
    /// </summary>
    private static AndroidJavaObject sm_AndroidPlugin = null;    private static AndroidJavaObject AndroidPlugin
    {
        get
        {
			if(sm_AndroidPlugin == null) {
				sm_AndroidPlugin = ActivityPluginHook.GetPluginInstance("com.dorbetor.sgn.appmodulekit.iap.IAPHandler");
        	}
			return sm_AndroidPlugin;
		}
    }

	/// <summary>
	/// 課金システムが利用可能かを判定します。
	/// </summary>
	/// <returns>利用可能な場合trueを返します。</returns>
	public static bool CanMakePayments() {
        bool result = true;
        result = AndroidPlugin.Call<bool> ("canMakePayments");
        return result;
	}
    public static void Create(InitInfo initInfo) {
		Verbose.Enabled = true;

		// Only the queued ID list is reset; cached product details and the loaded flag stay as
		// they were.
		productid_list.Clear();

        AndroidPlugin.Call("Initialize", 
            initInfo.gameObjectName,
            initInfo.cbSetupFinished,
            initInfo.cbSetupFailed,
			initInfo.cbUpdateProductList,
            initInfo.cbPurchaseSuccess,
            initInfo.cbPurchaseFailure,
            initInfo.cbPurchaseRestore,
			initInfo.cbPurchaseDeferred,

			initInfo.cbPurchaseDetected,

            initInfo.queryPurchaseOnResume);
	    return;
    }

	/// <summary>
	/// GooglePlayのgoogle上の公開キーを、アプリの公開キーに設定します。Create前で呼び出してください。
	/// </summary>
	/// <param name="publicKey">google上の公開キー</param>
	public static void SetGooglePublicKey (string publicKey) {
     AndroidPlugin.Call("SetPublicKey", publicKey);
	}

	/// <summary>
	/// 破棄します。
	/// </summary>
    public static void Destroy() {
	// Does nothing; the cached plugin object and static collections are kept.
	return;
    }

	/// <summary>
	/// プロダクトIDをリスト追加します。
	/// </summary>
	/// <param name="pid">List product identifier.</param>
	public static void AddProductID( string pid) {
        productid_list.Add(pid);
	}

	/// <summary>
	/// 課金アイテム情報を要求を開始します。
	/// </summary>
	public static void RequestProductsData() {
		// ','で繋がったproductIDをbillingに投げる
		string packedPidList = string.Empty;
		// Joins the IDs with commas and no trailing separator, so ["a","b","c"] gives "a,b,c"; an
		// empty list sends an empty string.
		for(int i = 0, cnt = productid_list.Count; i < cnt; ++i) {
			packedPidList += productid_list[i];
			if (i != cnt-1) {
				packedPidList += ",";
			}
		}

		// プロダクト情報リスト要求
   		AndroidPlugin.Call("getItemDetails"
			,packedPidList);

		// Cleared after the native call, so IsProductsDownloaded reports false until
		// UpdateProductList runs again.
		m_isloaded = false;
	}

	/// <summary>
	/// 課金アイテム情報を更新します。
	/// </summary>
	/// <param name="res"></param>
    public static void UpdateProductList(string res) {
		// GooglePlayの課金情報にはレシートにローカライズ済みの情報が含まれていないため、
		// ここでプロダクト情報を保存する。

		Data res_data = Data.CreateFromJsonText(res);
		// Expects an object with a detail list whose entries hold name, price, product_id, amount
		// and currency_code; a missing key makes the dictionary indexer throw
		// KeyNotFoundException.
		Dictionary<string,Data>	res_dict = res_data.Dict;
		List<Data>	detail_list = res_dict["detail"].List; 
		for(int i = 0, cnt = detail_list.Count; i < cnt; ++i) {
			Dictionary<string,Data>	detail = detail_list[i].Dict;
			ProductInfo pInfo = new ProductInfo();
			pInfo.name			= detail["name"].String;
			pInfo.price			= detail["price"].String;
			pInfo.productID		= detail["product_id"].String;
			pInfo.amount		= detail["amount"].Double;
			pInfo.currencyCode	= detail["currency_code"].String;
			
			pInfo.valid = true;

			// Indexer assignment overwrites any earlier entry with the same product ID instead of
			// throwing.
			productinfo_list[pInfo.productID] = pInfo;
		}

		m_isloaded = true;
	}

	/// <summary>
	/// プロダクト情報の取得が完了しているか判定します。
	/// </summary>
	/// <returns></returns>
	public static bool IsProductsDownloaded()
    {
		return m_isloaded;
    }

	/// <summary>
	/// 課金アイテム情報を取得します。
	/// </summary>
	/// <param name="pid">プロダクトID</param>
	/// <param name="info">情報を格納する構造体</param>
	/// <returns>常にtrueを返します。存在しない場合はinfo.validがfalseになります。</returns>
	public static bool GetProductInfo (string pid, ref ProductInfo info ) {
		// For an unknown ID only info.valid is cleared; the other fields keep what the caller
		// passed in, and the method returns true either way.
		if ( productinfo_list.ContainsKey(pid) ) {
			info = productinfo_list[pid];
		}else{
			info.valid = false;
		}
		return true;
	}

	/// <summary>
	/// 課金処理を開始します。
	/// </summary>
	/// <param name="pid">プロダクトID</param>
	/// <param name="uniq_id">固有のID</param>
	/// <returns></returns>
	public static bool SelectProduct (string pid, string uniq_id ) {
		bool selectProd = AndroidPlugin.Call<bool>("StartPurchase" ,pid, uniq_id);
		return selectProd;
	}

	/// <summary>
	/// 課金処理の実行オブジェクト数を取得します。
	/// </summary>
	/// <returns>The transaction num.</returns>
	[System.CLSCompliant(false)]
	public static uint GetTransactionNum() {
		int tmp = AndroidPlugin.Call<int>("getPurchaseNum");
		// The cast keeps the bit pattern under the default unchecked context, so 3 stays 3 but -1
		// would become 4294967295.
		return (uint)tmp;
	}

	/// <summary>
	/// 課金したアイテムのIdを取得します。
	/// </summary>
	/// <returns>The transaction I.</returns>
	/// <param name="idx">配列上のIndex</param>
	public static string GetTransactionID (int idx) {
		string dataStr = AndroidPlugin.Call<string>("getPurchaseID" ,idx);

		return dataStr;
	}

	/// <summary>
	/// 課金トランザクションデータを取得します。
	/// </summary>
	/// <param name="tid">課金アイテムのId</param>
	/// <param name="info">情報を格納する構造体</param>
	/// <returns>存在する場合はtrueを返します。</returns>
	public static bool GetTransactionInfo(string tid, ref TransactionInfo info) {
		
		string data = AndroidPlugin.Call<string>("getTransactionString" ,tid);
		
		// A null or empty string from the plugin returns false and leaves info untouched.
		if(string.IsNullOrEmpty(data) == false) {

			// GooglePlayではJSONでレシートとデータが返ってくる
			string	recepitStr = UnityEngine.WWW.UnEscapeURL(data);

			Data	res_data = Data.CreateFromJsonText(recepitStr);
			Dictionary<string,Data>	res_dict = res_data.Dict;	

			info.transactionID		= tid;
			// A missing product_id key makes the dictionary indexer throw.
			info.productID			= System.Convert.ToString(res_dict["product_id"].String);
			info.receipt			= recepitStr;
			info.isBase64Encoded 	= 0;

			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// 課金アイテムの消費処理を行います。
	/// </summary>
	/// <param name="tid">課金アイテムのId</param>
	/// <returns></returns>
	public static bool FinishTransaction(string tid) {

		bool result = AndroidPlugin.Call<bool> ("consumePurchase", tid);

		return result;
	}

	/// <summary>
	/// 消費していないアイテムがないか全て消費する。
	/// </summary>
	public static void ForceFinishTransactionAll() {

		AndroidPlugin.Call("consumePurchaseAll");

		return;
	}

}

}
