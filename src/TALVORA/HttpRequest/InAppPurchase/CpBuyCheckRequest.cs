/*
 * Sends platform, store and product_id by GET to iap/CpBuyCheck.do and parses the reply into
 * CpBuyCheckResponse. Setting picks the "sim" server and registers the instance with Manager
 * during construction. Request then uses SetupField when it sends and Parse when the body arrives.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class CpBuyCheckRequest : Request
	{
		public int platform;
		public int store;
		public string product_id;

		#region Constructor functions

		CpBuyCheckRequest() {
			Setting();
		}

		CpBuyCheckRequest(int platform, int store, string product_id) {
			this.platform = platform;
			this.store = store;
			this.product_id = product_id;

			Setting();
		}

		/// <summary>
		/// Called by both constructors, so each instance is registered with Manager once, as it is
		/// built.
		/// </summary>
		void Setting() {
			Url = "iap/CpBuyCheck.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = false;
			Manager.Add(this);
		}
		
		/// <summary>
		/// Fields stay 0 or null until the caller sets them before the request is sent.
		/// </summary>
		public static CpBuyCheckRequest Create() {
			return new CpBuyCheckRequest();
		}

		public static CpBuyCheckRequest Create(int platform, int store, string product_id) {
			return new CpBuyCheckRequest(platform, store, product_id);
		}
		#endregion
		protected override void SetupField(Connection __hc) {
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("store", store.ToString());
			__hc.AddField("product_id", product_id);
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// Only res_code and msg reach ResCode and ErrMsg; is_cpbuy_error and message are left
			// for the success callback to read.
			var result = new CpBuyCheckResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class CpBuyCheckResponse : Response
	{
		public int is_cpbuy_error;
		/// <summary>
		/// Filled from the reply's message key, which is separate from the base msg field that
		/// becomes ErrMsg.
		/// </summary>
		public string message;

		public CpBuyCheckResponse(Reader __reader)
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
		/// is_cpbuy_error is read as an int and message as a string; the base Response handles the
		/// rest.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
				case "is_cpbuy_error":
					is_cpbuy_error = __reader.GetToken().Int;
					break;

				case "message":
					message = __reader.GetToken().String;
					break;

				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}


	}

}












//End of File
