/*
 * Posts account, transfer_id, password, uuid and secure_id to
 * common/AccountTransferPasswordRegist.do. Setting picks the server and user agent under the "sim"
 * key and the account encryption key, then registers the request with Manager. Parse builds an
 * AccountTransferPasswordRegistResponse and copies its res_code and msg onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http
{
    //
    // アカウント引き継ぎ用パスワード設定クラス
    //
    public class AccountTransferPasswordRegistRequest : Request
    {
        //--- Field ---------------------------------------------- 
        // リクエストデータ用のメンバを宣言
        public string account;
        public string transfer_id;
        public string password;
        public string uuid;
        public string secure_id;


        //---- Public Function ----------------------------------
        //--- Construction & Destruction ---

        private AccountTransferPasswordRegistRequest()
        {
            Setting();
        }

        private AccountTransferPasswordRegistRequest(string account, string transfer_id, string password, string uuid, string secure_id)
        {
            // All five values are stored before Setting runs, so they are already set when Manager
            // receives the request.
            this.account = account;
            this.transfer_id = transfer_id;
            this.password = password;
            this.uuid = uuid;
            this.secure_id = secure_id;
            Setting();
        }

        // 通信設定
        private void Setting()
        {
            Url = "common/AccountTransferPasswordRegist.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            // Unlike AccountTransferRequest and the AR requests, this one is sent by POST.
            IsPostMethod = true;
            Manager.Add(this);
        }

        //--- Static Function ---
        public static AccountTransferPasswordRegistRequest Create()
        {
            // This overload leaves all five strings null, and SetupField passes them to AddField
            // as they are.
            return new AccountTransferPasswordRegistRequest();
        }
        public static AccountTransferPasswordRegistRequest Create(string account, string transfer_id, string password, string uuid, string secure_id)
        {
            return new AccountTransferPasswordRegistRequest(account, transfer_id, password, uuid, secure_id);
        }


        //---- Protected Function -------------------------------
        protected override void SetupField(Connection __hc)
        {
            // Strings go to AddField unchanged, whereas the int fields of other requests are first
            // converted with ToString.
            __hc.AddField("account", account);
            __hc.AddField("transfer_id", transfer_id);
            __hc.AddField("password", password);
            __hc.AddField("uuid", uuid);
            __hc.AddField("secure_id", secure_id);
        }

        protected override Response Parse(string __text)
        {
            Reader reader = new Reader(__text);
            AccountTransferPasswordRegistResponse responseData = new AccountTransferPasswordRegistResponse(reader);

            ResCode = responseData.res_code;
            ErrMsg = responseData.msg;

            return responseData;
        }
    }
}
