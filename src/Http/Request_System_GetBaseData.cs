/*
 * Requests base data of a given type with "GetBaseData.do" and keeps the reply's "data" value as
 * one string. It follows the same Create, Setting and Parse path as the other requests here.
 * Setting fixes the URL, server, user agent, account key and GET method and registers the request
 * with TALVORA.Http.Manager. Parse copies res_code and msg onto the request.
 */
namespace Peltevex.Http
{
    public class GetBaseDataRequest : TALVORA.Http.Request
    {
        public string type;
        private GetBaseDataRequest()
        {
            Setting();
        }
        
        private GetBaseDataRequest(string type)
        {
            this.type = type;
            Setting();
        }
        
        private void Setting()
        {
            Url = "GetBaseData.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            // 15f is three times the 5f timeout the other requests here use.
            TimeoutTime = 15f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        /// <summary>
        /// Leaves type null, which SetupField passes straight to AddField.
        /// </summary>
        public static GetBaseDataRequest Create()
        {
            return new GetBaseDataRequest();
        }

        public static GetBaseDataRequest Create(string type)
        {
            return new GetBaseDataRequest(type);
        }
        
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("type", this.type);
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            GetBaseDataResponse response = new GetBaseDataResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class GetBaseDataResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// The value is stored as read, with no further parsing here.
        /// </summary>
        public string data;

        public GetBaseDataResponse(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                TALVORA.Common.Json.Token t = __reader.GetToken();
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
                __parseResponse(t.GetString(), __reader);
            }
        }
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            // Read with the next token's String value; if "data" appears twice, the last value is
            // kept.
            case "data": 
                this.data = __reader.GetToken().String; 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


    }
}
