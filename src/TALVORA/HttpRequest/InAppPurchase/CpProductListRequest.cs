/*
 * Requests the product list by GET from iap/CpProductList.do for a given lang, platform and store.
 * The reply is parsed into CpProductListResponse, which builds one IapProductData per element of
 * the product_list array. Setting configures the "sim" server and registers the request with
 * Manager during construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.InAppPurchase
{
	public class CpProductListRequest : Request
	{
		public int lang;
		public int platform;
		public int store;

		#region Constructor functions

		CpProductListRequest() {
			Setting();
		}

		CpProductListRequest(int lang, int platform, int store) {
			this.lang = lang;
			this.platform = platform;
			this.store = store;

			Setting();
		}

		/// <summary>
		/// Runs from both constructors; GET and the default timeout are set here.
		/// </summary>
		void Setting() {
			Url = "iap/CpProductList.do";
			Server = Manager.ServerRoot["sim"];
			UserAgent = Manager.UserAgent["sim"];
			EncryptKey = Manager.AccountEncryptKey;
			TimeoutTime = DEFAULT_TIMEOUT_TIMER;
			IsPostMethod = false;
			Manager.Add(this);
		}
		
		/// <summary>
		/// lang, platform and store stay 0 until they are assigned before the first Execute.
		/// </summary>
		public static CpProductListRequest Create() {
			return new CpProductListRequest();
		}

		public static CpProductListRequest Create(int lang, int platform, int store) {
			return new CpProductListRequest(lang, platform, store);
		}
		#endregion
		protected override void SetupField(Connection __hc) {
			__hc.AddField("lang", lang.ToString());
			__hc.AddField("platform", platform.ToString());
			__hc.AddField("store", store.ToString());
		}

		protected override Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			// The parsed list travels inside the returned Response; ResCode and ErrMsg only choose
			// the callback.
			var result = new CpProductListResponse(__reader);
			ResCode = result.res_code;
			ErrMsg = result.msg;
			return result;
		}

	}

	public class CpProductListResponse : Response
	{
		public IapProductData[] product_list;

		public CpProductListResponse(Reader __reader)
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

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
				// An empty array gives a zero-length product_list; a value that is not an array
				// leaves it null.
				case "product_list":
				{
					Token __t = __reader.GetToken();
					if(__t.type == Token.Type.ArrayEnd) break;
					if(__t.type == Token.Type.ArrayBegin)
					{
						var __list = new List<IapProductData>();
						while(true)
						{
							// The token read here is each element's opening token, so
							// IapProductData starts at that element's first key and returns after
							// its ObjectEnd.
							__t = __reader.GetToken();
							if(__t.type == Token.Type.ArrayEnd) break;
							__list.Add(new IapProductData(__reader));
						}
						product_list = __list.ToArray();
					}
					break;
				}

				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}


	}

}












//End of File
