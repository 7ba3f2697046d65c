// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
using TALVORA.Http;
namespace Peltevex.Http.Setting
{
    /// <summary>
    /// A request for "Setting.do" whose reply is parsed into SettingResponse. It sends no fields of
    /// its own.
    /// </summary>
    public class SettingRequest : Request
    {
        /// <summary>
        /// Private, so instances come only from Create. Building one runs SettingFunc, which hands
        /// the request to Manager.Add.
        /// </summary>
        private SettingRequest() : base() { SettingFunc(); }

        private void SettingFunc()
        {
            // API関連設定
            Url = "Setting.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;

            TimeoutTime = 5.0f;

            // POST方式か
            IsPostMethod = false;

            // 自動送信の場合はAddは実行しない
            // リクエストキューの先頭のものを送信するので
            //*自動送信のリクエストは必ず優先度が低いもの*
            Manager.Add(this);
        }
        
        public static SettingRequest Create()
        {
            var apiRequest = new SettingRequest();
            return apiRequest;
        }
        /// <summary>
        /// Empty override: no form fields are added to the connection.
        /// </summary>
        protected override void SetupField(Connection __hc) {
        }
        /// <summary>
        /// Parses the reply text into SettingResponse and copies its res_code and msg onto the
        /// request, so ResCode and ErrMsg can be read without casting the response.
        /// </summary>
        protected override Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            SettingResponse __response = new SettingResponse(__reader);
          // エラー情報格納
          ResCode = __response.res_code;
          ErrMsg  = __response.msg;
          return __response;
        }
    }
    /// <summary>
    /// Adds setting_data to the base Response. Any key other than "setting_data" goes to the base
    /// parser.
    /// </summary>
    public class SettingResponse : Response
    {
        public SCSetting setting_data; // 設定データ

        public SettingResponse(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        protected override void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                case "setting_data":
                {
                    // SCSetting's constructor reads the nested object in place on the same reader.
                    setting_data = new SCSetting(__reader);
                    break;
                }
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
