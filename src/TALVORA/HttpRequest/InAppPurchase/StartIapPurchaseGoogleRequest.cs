/*
 * Builds the request that starts a Google in-app purchase. Construction sets the endpoint, the
 * "sim" server and user agent, the account encryption key and a 15-second timeout, then registers
 * the request with Manager. SetupField sends the five public fields as named string fields. Parse
 * reads the reply into a StartIapPurchaseGoogleResponse and copies its result code and message
 * onto the request.
 */
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace TALVORA.HttpRequest.InAppPurchase
{
    public class StartIapPurchaseGoogleRequest : Request
    {
		public int lang;
		public int platform;
		public int store;
		public string bundle_id;
		public string product_id;

        /// <summary>
        /// This form leaves the ints at 0 and the strings null, so callers assign the public fields
        /// after Create.
        /// </summary>
        private StartIapPurchaseGoogleRequest() { Setting(); }
        private StartIapPurchaseGoogleRequest(int lang, int platform, int store, string bundle_id, string product_id)
        {
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.product_id = product_id;
            Setting();
        }

        void Setting()
        {
            Url = "iap/StartIapPurchaseGoogle.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 15.0f;
            IsPostMethod = false;
            // Registration runs inside the constructor, so an instance from either Create overload
            // is already added to Manager when it is returned.
            Manager.Add(this);
        }


        public static StartIapPurchaseGoogleRequest Create()
        { 
            return new StartIapPurchaseGoogleRequest();
        }
        public static StartIapPurchaseGoogleRequest Create(int lang, int platform, int store, string bundle_id, string product_id)
        { 
            return new StartIapPurchaseGoogleRequest(lang, platform, store, bundle_id, product_id);
        }

        #region Set/Parse

        protected override void SetupField(Connection __hc)
        {
            // Ints go out in their ToString form, so a store of 2 is sent as "2".
            __hc.AddField("lang", lang.ToString());
            __hc.AddField("platform", platform.ToString());
            __hc.AddField("store", store.ToString());
            __hc.AddField("bundle_id", bundle_id);
            __hc.AddField("product_id", product_id);
        }

        protected override Response Parse(string __text)
        {
            Reader reader = new Reader(__text);
            StartIapPurchaseGoogleResponse response = new StartIapPurchaseGoogleResponse(reader);
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }

        #endregion
    }
}
