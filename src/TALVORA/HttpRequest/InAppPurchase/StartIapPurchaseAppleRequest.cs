/*
 * Sends lang, platform, store, bundle_id and product_id by GET to iap/StartIapPurchaseApple.do and
 * parses the reply into StartIapPurchaseAppleResponse. Setting selects the "sim" server and
 * registers the instance with Manager when it is built, while SetupField reads the fields only
 * when Request sends. The reply adds need_parental_confirm, item_id and uniq_id to the common
 * Response fields.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class StartIapPurchaseAppleRequest : Request
	{
		public int lang;
		public int platform;
		public int store;
		public string bundle_id;
		public string product_id;

		#region Constructor functions

		StartIapPurchaseAppleRequest() {
			Setting();
		}

		StartIapPurchaseAppleRequest(int lang, int platform, int store, string bundle_id, string product_id) {
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.product_id = product_id;

			Setting();
		}

		/// <summary>
		/// Both constructors end here, so the URL, the GET method and the Manager registration are
		/// fixed at construction.
		/// </summary>
		void Setting() {
			Url = "iap/StartIapPurchaseApple.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = false;
			Manager.Add(this);
		}
		
		/// <summary>
		/// Fields stay 0 or null until the caller sets them before the first Execute.
		/// </summary>
		public static StartIapPurchaseAppleRequest Create() {
			return new StartIapPurchaseAppleRequest();
		}

		public static StartIapPurchaseAppleRequest Create(int lang, int platform, int store, string bundle_id, string product_id) {
			return new StartIapPurchaseAppleRequest(lang, platform, store, bundle_id, product_id);
		}
		#endregion
		protected override void SetupField(Connection __hc) {
			__hc.AddField("lang", lang.ToString());
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("store", store.ToString());
			__hc.AddField("bundle_id", bundle_id);
			__hc.AddField("product_id", product_id);
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// A res_code of 0 copied into ResCode lets Request raise onSuccess with this response.
			var result = new StartIapPurchaseAppleResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class StartIapPurchaseAppleResponse : Response
	{
		public int need_parental_confirm;
		public string item_id;
		public string uniq_id;

		public StartIapPurchaseAppleResponse(Reader __reader)
		{
			if(__reader == null) return;
			while(true)
			{
				Token __t = __reader.GetToken();
				if(__t.type == Token.Type.ObjectBegin) continue;
				if(__t.type == Token.Type.ObjectEnd) break;
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// need_parental_confirm is read as an int, and item_id and uniq_id as strings, the same
		/// key names ConfirmIapUnderAgeResponse reads; other keys go to the base Response.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
				case "need_parental_confirm":
					need_parental_confirm = __reader.GetToken().Int;
					break;

				case "item_id":
					item_id = __reader.GetToken().String;
					break;

				case "uniq_id":
					uniq_id = __reader.GetToken().String;
					break;

				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}


	}

}












//End of File
