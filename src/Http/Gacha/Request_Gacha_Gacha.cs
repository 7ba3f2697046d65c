/*
 * Fetches the gacha list with "Gacha.do", which takes no fields. It parses a reply that may carry
 * an array of SCGacha entries, a user, tutorial state and two offer objects. Create runs Setting,
 * which points the request at the "sim" server with the account key and a GET method and registers
 * it with TALVORA.Http.Manager. Parse reads the reply into a GachaResponse and copies res_code and
 * msg onto the request's ResCode and ErrMsg. Any field whose key is absent from the reply stays
 * null.
 */
namespace Peltevex.Http.Gacha
{
    public class GachaRequest : TALVORA.Http.Request
    {
        private GachaRequest()
        {
            Setting();
        }
        
        private void Setting()
        {
            Url = "Gacha.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        public static GachaRequest Create()
        {
            return new GachaRequest();
        }
        
        /// <summary>
        /// Empty because the call carries no parameters.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            GachaResponse response = new GachaResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class GachaResponse : TALVORA.Http.Response
    {
        public SCGacha[] gachas;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public Peltevex.Http.User.SCUser usr;
        public Peltevex.Http.Offer.SCOfferGacha ofr_gch;
        public Peltevex.Http.Offer.SCOfferGachaNext next_ofr_gch;

        public GachaResponse(TALVORA.Common.Json.Reader __reader)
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
        /// Each case reads exactly one value from the shared reader, so that the constructor's next
        /// token is the following key.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "gachas": 
            {
                TALVORA.Common.Json.Token token = __reader.GetToken();
                // An ArrayEnd or a None token leaves gachas null, as does any non-array value.
                // "[]" gives an empty array.
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                if (token.type == TALVORA.Common.Json.Token.Type.None) break;
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                {
                    System.Collections.Generic.List<SCGacha> list = new System.Collections.Generic.List<SCGacha>();
                    while(true)
                    {
                        token = __reader.GetToken();
                        if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None) break;
                        // Each element's first token is consumed here. A JSON null becomes a null
                        // entry. Otherwise the element's ObjectBegin has already been read, so
                        // SCGacha starts at its first key. For [null, {...}] the result is a
                        // two-entry array whose first entry is null.
                        if (token.type == TALVORA.Common.Json.Token.Type.Null)
                        {
                            list.Add(null);
                            continue;
                        }
                        list.Add(new SCGacha(__reader));
                    }
                    this.gachas = list.ToArray();
                    break;
                }
                break;
            }
            // Here the object's opening token is still unread when its constructor is called;
            // constructors written like SCGacha's skip it with their ObjectBegin check.
            case "igt": 
                this.igt = new global::Peltevex.Http.Tutorial.SCInGameTutorial(__reader); 
                break;
            case "usr": 
                this.usr = new global::Peltevex.Http.User.SCUser(__reader); 
                break;
            case "ofr_gch": 
                this.ofr_gch = new global::Peltevex.Http.Offer.SCOfferGacha(__reader); 
                break;
            case "next_ofr_gch": 
                this.next_ofr_gch = new global::Peltevex.Http.Offer.SCOfferGachaNext(__reader); 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


    }
}
