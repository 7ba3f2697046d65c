/*
 * Sends a uuid by GET to iap/ConfirmIapUnderAge.do and parses the reply into
 * ConfirmIapUnderAgeResponse, which adds item_id and uniq_id to the common Response fields.
 * Setting configures the "sim" server and registers the request with Manager when it is built; the
 * uuid is read only when Request calls SetupField.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class ConfirmIapUnderAgeRequest : Request
	{
		public string uuid;

		#region Constructor functions

		ConfirmIapUnderAgeRequest() {
			Setting();
		}

		ConfirmIapUnderAgeRequest(string uuid) {
			this.uuid = uuid;

			Setting();
		}

		/// <summary>
		/// Runs from both constructors; GET is selected here.
		/// </summary>
		void Setting() {
			Url = "iap/ConfirmIapUnderAge.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = false;
			Manager.Add(this);
		}
		
		/// <summary>
		/// uuid stays null until the caller sets it before the first Execute.
		/// </summary>
		public static ConfirmIapUnderAgeRequest Create() {
			return new ConfirmIapUnderAgeRequest();
		}

		public static ConfirmIapUnderAgeRequest Create(string uuid) {
			return new ConfirmIapUnderAgeRequest(uuid);
		}
		#endregion
		protected override void SetupField(Connection __hc) {
			__hc.AddField("uuid", uuid);
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// res_code and msg copied into ResCode and ErrMsg decide between onSuccess and onError
			// in Request.
			var result = new ConfirmIapUnderAgeResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class ConfirmIapUnderAgeResponse : Response
	{
		public string item_id;
		public string uniq_id;

		public ConfirmIapUnderAgeResponse(Reader __reader)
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
		/// item_id and uniq_id are read as strings; other keys go to the base Response.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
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
