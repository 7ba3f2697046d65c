/*
 * Posts lang, platform, store, bundle_id, receipt_data and presentbox to
 * iap/CompleteIapPurchaseGooglePromo.do and parses the reply into
 * CompleteIapPurchaseGooglePromoResponse. Unlike the other completion requests it sends no
 * transaction_id. Setting selects the "sim" server and registers the instance with Manager when it
 * is built, while SetupField reads the fields only when Request sends. The response carries cp and
 * cp_destination along with the common Response fields.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class CompleteIapPurchaseGooglePromoRequest : Request
	{
		public int lang;
		public int platform;
		public int store;
		public string bundle_id;
		public string receipt_data;
		public int presentbox;

		#region Constructor functions

		CompleteIapPurchaseGooglePromoRequest() {
			Setting();
		}

		CompleteIapPurchaseGooglePromoRequest(int lang, int platform, int store, string bundle_id, string receipt_data, int presentbox) {
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.receipt_data = receipt_data;
			this.presentbox = presentbox;

			Setting();
		}

		/// <summary>
		/// Shared by both constructors, so registration with Manager always happens during
		/// construction.
		/// </summary>
		void Setting() {
			Url = "iap/CompleteIapPurchaseGooglePromo.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = true;
			Manager.Add(this);
		}
		
		/// <summary>
		/// Leaves every field at its default; assign them before the first Execute call.
		/// </summary>
		public static CompleteIapPurchaseGooglePromoRequest Create() {
			return new CompleteIapPurchaseGooglePromoRequest();
		}

		public static CompleteIapPurchaseGooglePromoRequest Create(int lang, int platform, int store, string bundle_id, string receipt_data, int presentbox) {
			return new CompleteIapPurchaseGooglePromoRequest(lang, platform, store, bundle_id, receipt_data, presentbox);
		}
		#endregion
		/// <summary>
		/// Reads the field values at send time, so changes made after Create are included.
		/// </summary>
		protected override void SetupField(Connection __hc) {
			__hc.AddField("lang", lang.ToString());
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("store", store.ToString());
			__hc.AddField("bundle_id", bundle_id);
			__hc.AddField("receipt_data", receipt_data);
			__hc.AddField("presentbox", presentbox.ToString());
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// ResCode and ErrMsg copied here decide whether Request raises onSuccess or onError.
			var result = new CompleteIapPurchaseGooglePromoResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class CompleteIapPurchaseGooglePromoResponse : Response
	{
		public int cp;
		public int cp_destination;

		/// <summary>
		/// Skips the opening ObjectBegin and stops at the ObjectEnd of the top-level object; each
		/// token in between is a key.
		/// </summary>
		public CompleteIapPurchaseGooglePromoResponse(Reader __reader)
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
		/// Unmatched keys fall through to the base Response, which reads common fields or skips the
		/// value.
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
