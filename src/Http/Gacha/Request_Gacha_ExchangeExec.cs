/*
 * Builds and parses the "ExchangeExec.do" call, which sends one integer id and reads back a devil.
 * Create is the only way to get an instance. It runs Setting, which fills in the URL, the "sim"
 * server and user agent, the account encryption key and a GET method, then hands the request to
 * TALVORA.Http.Manager.Add. When the reply text arrives, Parse reads it into an
 * ExchangeExecResponse and copies its res_code and msg onto the request.
 */
namespace Peltevex.Http.Gacha
{
    public class ExchangeExecRequest : TALVORA.Http.Request
    {
        public int id;
        private ExchangeExecRequest()
        {
            Setting();
        }
        
        /// <summary>
        /// id is set before Setting, so the request passed to Manager.Add already carries it.
        /// </summary>
        private ExchangeExecRequest(int id)
        {
            this.id = id;
            Setting();
        }
        
        private void Setting()
        {
            Url = "ExchangeExec.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        /// <summary>
        /// Leaves id at 0, which SetupField then sends as "0".
        /// </summary>
        public static ExchangeExecRequest Create()
        {
            return new ExchangeExecRequest();
        }

        public static ExchangeExecRequest Create(int id)
        {
            return new ExchangeExecRequest(id);
        }
        
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("id", this.id.ToString());
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            ExchangeExecResponse response = new ExchangeExecResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class ExchangeExecResponse : TALVORA.Http.Response
    {
        public Peltevex.Http.Devil.SCDevil devil;

        public ExchangeExecResponse(TALVORA.Common.Json.Reader __reader)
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
        /// <summary>
        /// Only "devil" is read here; every other key goes to the base Response parser.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "devil": 
                this.devil = new global::Peltevex.Http.Devil.SCDevil(__reader); 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


    }
}
