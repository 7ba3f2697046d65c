/*
 * Sends an Apple purchase completion by POST to iap/CompleteIapPurchaseApple.do and reads the
 * reply into CompleteIapPurchaseAppleResponse. Each constructor runs Setting, which selects the
 * "sim" server and user agent and registers the request with Manager. The fields go out later,
 * when Request reaches ReqStart and calls SetupField. Parse hands res_code and msg back so Request
 * can choose between onSuccess and onError.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class CompleteIapPurchaseAppleRequest : Request
	{
		public int lang;
		public int platform;
		public int store;
		public string bundle_id;
		public string transaction_id;
		public string receipt_data;
		public int presentbox;

		#region Constructor functions

		CompleteIapPurchaseAppleRequest() {
			Setting();
		}

		CompleteIapPurchaseAppleRequest(int lang, int platform, int store, string bundle_id, string transaction_id, string receipt_data, int presentbox) {
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.transaction_id = transaction_id;
			this.receipt_data = receipt_data;
			this.presentbox = presentbox;

			Setting();
		}

		/// <summary>
		/// Both constructors end here, so Manager.Add runs once for each new instance, after the
		/// fields are assigned.
		/// </summary>
		void Setting() {
			Url = "iap/CompleteIapPurchaseApple.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = true;
			Manager.Add(this);
		}
		
		/// <summary>
		/// Fields stay 0 or null until the caller sets them, which must happen before the Execute
		/// call that sends the request.
		/// </summary>
		public static CompleteIapPurchaseAppleRequest Create() {
			return new CompleteIapPurchaseAppleRequest();
		}

		public static CompleteIapPurchaseAppleRequest Create(int lang, int platform, int store, string bundle_id, string transaction_id, string receipt_data, int presentbox) {
			return new CompleteIapPurchaseAppleRequest(lang, platform, store, bundle_id, transaction_id, receipt_data, presentbox);
		}
		#endregion
		/// <summary>
		/// Integers are sent as their decimal ToString text and strings unchanged.
		/// </summary>
		protected override void SetupField(Connection __hc) {
			__hc.AddField("lang", lang.ToString());
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("store", store.ToString());
			__hc.AddField("bundle_id", bundle_id);
			__hc.AddField("transaction_id", transaction_id);
			__hc.AddField("receipt_data", receipt_data);
			__hc.AddField("presentbox", presentbox.ToString());
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// The constructor consumes the whole top-level object; a res_code of 0 copied into
			// ResCode makes Request raise onSuccess.
			var result = new CompleteIapPurchaseAppleResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class CompleteIapPurchaseAppleResponse : Response
	{
		public int cp;
		public int cp_destination;

		/// <summary>
		/// Every token other than ObjectBegin or ObjectEnd is taken as a key whose value
		/// __parseResponse reads, so the first ObjectEnd reached here closes the top-level object.
		/// </summary>
		public CompleteIapPurchaseAppleResponse(Reader __reader)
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
		/// Keys other than cp and cp_destination go to the base Response, which fills the common
		/// fields or skips the value.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
				case "cp":
					cp = __reader.GetToken().Int;
					break;

				case "cp_destination":
					cp_destination = __reader.GetToken().Int;
					break;

				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}


	}

}












//End of File
