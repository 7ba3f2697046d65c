/*
 * Sends transfer_id, password, platform and lang by GET to common/AccountTransfer.do using the
 * default encryption key. Instances come from the Create overloads, and each constructor registers
 * the request with Manager through Setting. Parse builds an AccountTransferResponse and copies its
 * res_code and msg onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;


namespace Peltevex.Http
{
	//
	// アカウント引き継ぎ要求クラス
	//
	public class AccountTransferRequest : Request
	{
		//--- Field ---------------------------------------------- 
        public string transfer_id;
        public string password;
        public int platform;
        public int lang;

        //---- Public Function ----------------------------------
        //--- Construction & Destruction ---

        private AccountTransferRequest()
        {
            Setting();
        }
        /// <summary>
        /// Stores all four values before Setting registers the request with Manager.
        /// </summary>
        private AccountTransferRequest(string transfer_id, string password, int platform, int lang){

            this.transfer_id = transfer_id;
            this.password = password;
            this.platform = platform;
            this.lang = lang;
            Setting();
        }

        //--- Static Function ---
        public static AccountTransferRequest Create()
        {
            // With this overload the strings stay null and platform and lang stay 0.
            return new AccountTransferRequest();
        }
        public static AccountTransferRequest Create(string transfer_id, string password, int platform, int lang)
        {
            return new AccountTransferRequest( transfer_id, password, platform, lang);
        }


		//---- Protected Function -------------------------------
        private void Setting() {
            Url = "common/AccountTransfer.do";
			Server = Manager.ServerRoot [ "sim" ];
			UserAgent = Manager.UserAgent [ "sim" ];
			// The default key is used here, while the password-registration request uses
			// AccountEncryptKey.
			EncryptKey = Manager.DefaultEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			Manager.Add( this );
        }

		protected override void SetupField(Connection __hc)
		{
            // Strings are passed as they are; the two ints become decimal text, so platform 2
            // becomes "2".
            __hc.AddField("transfer_id", transfer_id);
            __hc.AddField("password", password);
            __hc.AddField("platform",  platform.ToString());
            __hc.AddField("lang",  lang.ToString());
		}

        protected override Response Parse(string __text)
        {
            // ResCode and ErrMsg take the response's res_code and msg, so the outcome can be read
            // from the request itself.
            Reader reader = new Reader(__text);
            AccountTransferResponse responseData = new AccountTransferResponse(reader);

            ResCode = responseData.res_code;
            ErrMsg = responseData.msg;

            return responseData;
        }
	}
}
