/*
 * Posts a Google purchase completion to iap/CompleteIapPurchaseGoogle.do, with the same seven
 * fields as the Apple completion request, including transaction_id, and parses the reply into
 * CompleteIapPurchaseGoogleResponse. Setting fixes the URL, the "sim" server and user agent, the
 * encrypt key and the timeout, and registers the request with Manager during construction. Request
 * later calls SetupField to fill the Connection and Parse to build the reply and set ResCode and
 * ErrMsg.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class CompleteIapPurchaseGoogleRequest : Request
	{
		public int lang;
		public int platform;
		public int store;
		public string bundle_id;
		public string transaction_id;
		public string receipt_data;
		public int presentbox;

		#region Constructor functions

		CompleteIapPurchaseGoogleRequest() {
			Setting();
		}

		CompleteIapPurchaseGoogleRequest(int lang, int platform, int store, string bundle_id, string transaction_id, string receipt_data, int presentbox) {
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
		/// Runs from both constructors; POST is chosen here, unlike the GET requests in the same
		/// folder.
		/// </summary>
		void Setting() {
			Url = "iap/CompleteIapPurchaseGoogle.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = true;
			Manager.Add(this);
		}
		
		/// <summary>
		/// Fields stay 0 or null until assigned, and they are read only when the request is sent.
		/// </summary>
		public static CompleteIapPurchaseGoogleRequest Create() {
			return new CompleteIapPurchaseGoogleRequest();
		}

		public static CompleteIapPurchaseGoogleRequest Create(int lang, int platform, int store, string bundle_id, string transaction_id, string receipt_data, int presentbox) {
			return new CompleteIapPurchaseGoogleRequest(lang, platform, store, bundle_id, transaction_id, receipt_data, presentbox);
		}
		#endregion
		/// <summary>
		/// Integers go out as their decimal text; the three strings are passed as they are.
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
			// A res_code of 0 in the reply sends Request to onSuccess; any other value goes with
			// msg to onError.
			var result = new CompleteIapPurchaseGoogleResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class CompleteIapPurchaseGoogleResponse : Response
	{
		public int cp;
		public int cp_destination;

		/// <summary>
		/// Treats each token between the braces as a key and returns after the top-level ObjectEnd.
		/// </summary>
		public CompleteIapPurchaseGoogleResponse(Reader __reader)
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
		/// cp and cp_destination are read as ints; the base Response handles or skips every other
		/// key.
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
