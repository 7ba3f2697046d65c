/*
 * Builds and parses "ExchangeSell.do", sending an id and a num as GET fields and reading back a
 * "usr" object that holds a macca value. The private constructors both go through Setting, which
 * sets the target, timeout and key and registers the request with the manager, so no caller of
 * Create can skip that step. Parse turns the reply into an ExchangeSellResponse and mirrors its
 * result code and message on the request.
 */
namespace Peltevex.Http.Gacha
{
    public class ExchangeSellRequest : TALVORA.Http.Request
    {
        public int id;
        public int num;
        private ExchangeSellRequest()
        {
            Setting();
        }
        
        private ExchangeSellRequest(int id, int num)
        {
            this.id = id;
            this.num = num;
            Setting();
        }
        
        private void Setting()
        {
            Url = "ExchangeSell.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        /// <summary>
        /// With no arguments, both id and num stay 0.
        /// </summary>
        public static ExchangeSellRequest Create()
        {
            return new ExchangeSellRequest();
        }

        public static ExchangeSellRequest Create(int id, int num)
        {
            return new ExchangeSellRequest(id, num);
        }
        
        /// <summary>
        /// Both values are sent as decimal strings; id 12 with num 3 gives the fields id=12 and
        /// num=3.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("id", this.id.ToString());
            __hc.AddField("num", this.num.ToString());
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            ExchangeSellResponse response = new ExchangeSellResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class ExchangeSellResponse : TALVORA.Http.Response
    {
        public SCExchangeSell usr;

        public ExchangeSellResponse(TALVORA.Common.Json.Reader __reader)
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
        /// The "usr" value is parsed by SCExchangeSell from this same reader; unlisted keys fall
        /// through to the base Response parser.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "usr": 
                this.usr = new SCExchangeSell(__reader); 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


    }
}
