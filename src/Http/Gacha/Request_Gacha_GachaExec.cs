/*
 * Runs a gacha draw through "GachaExec.do", sending an id and a multi count. It parses the drawn
 * devils together with an offer, the updated user, a message and tutorial state. Construction goes
 * only through Create, whose constructors set the fields and then call Setting. Setting fixes the
 * URL, server, user agent, account key, 5f timeout and GET method and passes the request to
 * TALVORA.Http.Manager.Add. SetupField supplies the two parameters, and Parse converts the reply
 * into a GachaExecResponse, copying res_code and msg back onto the request.
 */
namespace Peltevex.Http.Gacha
{
    public class GachaExecRequest : TALVORA.Http.Request
    {
        public int id;
        public int multi;
        private GachaExecRequest()
        {
            Setting();
        }
        
        private GachaExecRequest(int id, int multi)
        {
            this.id = id;
            this.multi = multi;
            Setting();
        }
        
        private void Setting()
        {
            Url = "GachaExec.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        /// <summary>
        /// Both id and multi stay 0.
        /// </summary>
        public static GachaExecRequest Create()
        {
            return new GachaExecRequest();
        }

        public static GachaExecRequest Create(int id, int multi)
        {
            return new GachaExecRequest(id, multi);
        }
        
        /// <summary>
        /// multi is sent exactly as given; Create(7, 10) produces id=7 and multi=10.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("id", this.id.ToString());
            __hc.AddField("multi", this.multi.ToString());
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            GachaExecResponse response = new GachaExecResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class GachaExecResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// Filled in reply order. A JSON null element stays a null entry, so code that walks this
        /// array must allow for nulls.
        /// </summary>
        public SCGachaExecDevil[] devils;
        public Peltevex.Http.Offer.SCOffer offer;
        public Peltevex.Http.User.SCUser usr;
        public string use_present_msg;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        public GachaExecResponse(TALVORA.Common.Json.Reader __reader)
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
        /// Keys are handled in the order the reply sends them. A repeated key replaces the earlier
        /// value rather than adding to an existing array or object.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "devils": 
            {
                TALVORA.Common.Json.Token token = __reader.GetToken();
                // An ArrayEnd or a None token, or any non-array value, leaves devils null. "[]"
                // gives an empty array.
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                if (token.type == TALVORA.Common.Json.Token.Type.None) break;
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                {
                    System.Collections.Generic.List<SCGachaExecDevil> list = new System.Collections.Generic.List<SCGachaExecDevil>();
                    while(true)
                    {
                        token = __reader.GetToken();
                        if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None) break;
                        // A null element is recorded as null and the loop moves on. Any other
                        // element's first token has already been consumed, and SCGachaExecDevil
                        // reads the rest of that object up to its closing brace.
                        if (token.type == TALVORA.Common.Json.Token.Type.Null)
                        {
                            list.Add(null);
                            continue;
                        }
                        list.Add(new SCGachaExecDevil(__reader));
                    }
                    this.devils = list.ToArray();
                    break;
                }
                break;
            }
            case "offer": 
                this.offer = new global::Peltevex.Http.Offer.SCOffer(__reader); 
                break;
            case "usr": 
                this.usr = new global::Peltevex.Http.User.SCUser(__reader); 
                break;
            case "use_present_msg": 
                this.use_present_msg = __reader.GetToken().String; 
                break;
            case "igt": 
                this.igt = new global::Peltevex.Http.Tutorial.SCInGameTutorial(__reader); 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


    }
}
