/*
 * Builds the "common/GetUrl.do" request from a check code, platform, language and bundle id, and
 * parses its reply into a GetUrlResponse. Unlike the account requests here, it targets the "root"
 * server entry and sets EncryptKey to string.Empty instead of AccountEncryptKey. It still uses the
 * "sim" user agent.
 */
namespace Peltevex.Http
{
    public class GetUrlRequest : TALVORA.Http.Request
    {
        public string check_code;
        public int platform;
        public int lang;
        public string bundle_id;
        private GetUrlRequest()
        {
            Setting();
        }
        
        /// <summary>
        /// All four fields are set before Setting, so the request handed to Manager.Add is already
        /// populated.
        /// </summary>
        private GetUrlRequest(string check_code, int platform, int lang, string bundle_id)
        {
            this.check_code = check_code;
            this.platform = platform;
            this.lang = lang;
            this.bundle_id = bundle_id;
            Setting();
        }
        
        private void Setting()
        {
            Url = "common/GetUrl.do";
            Server = TALVORA.Http.Manager.ServerRoot["root"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = string.Empty;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        public static GetUrlRequest Create()
        {
            return new GetUrlRequest();
        }

        public static GetUrlRequest Create(string check_code, int platform, int lang, string bundle_id)
        {
            return new GetUrlRequest(check_code, platform, lang, bundle_id);
        }
        
        /// <summary>
        /// platform and lang go out as decimal strings, while check_code and bundle_id are passed
        /// as they are; after Create() with no arguments those two are null.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("check_code", this.check_code);
            __hc.AddField("platform", this.platform.ToString());
            __hc.AddField("lang", this.lang.ToString());
            __hc.AddField("bundle_id", this.bundle_id);
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            GetUrlResponse response = new GetUrlResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }
}
