/*
 * Requests guild state through "Guild.do", which sends no fields, and parses a reply that may hold
 * an integer state and many guild sections. Create runs Setting, which sets the URL, the "sim"
 * server and user agent, the account key, a 5f timeout and GET, then registers the request with
 * TALVORA.Http.Manager. Parse reads the text into a GuildResponse and copies res_code and msg to
 * ResCode and ErrMsg. Any section missing from the reply stays null, and state stays 0.
 */
namespace Peltevex.Http.Guild
{
    public class GuildRequest : TALVORA.Http.Request
    {
        private GuildRequest()
        {
            Setting();
        }
        
        private void Setting()
        {
            Url = "Guild.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }
        
        public static GuildRequest Create()
        {
            return new GuildRequest();
        }
        
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }
        
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
            GuildResponse response = new GuildResponse(reader);
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    public class GuildResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// Read with the token's Int value; 0 can also mean the key was absent, since nothing else
        /// sets it.
        /// </summary>
        public int state;
        public SCLog log;
        public SCReport report;
        public SCSymbol symbol;
        /// <summary>
        /// member and applicant share the SCMember type but come from separate keys.
        /// </summary>
        public SCMember member;
        public SCMember applicant;
        public SCAvator avator;
        public SCInfo info;
        public SCGuild join;
        public SCActivity activity;
        /// <summary>
        /// igt, igts and igtc are three separate SCInGameTutorial objects, each taken from its own
        /// key.
        /// </summary>
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public Peltevex.Http.Tutorial.SCInGameTutorial igts;
        public Peltevex.Http.Tutorial.SCInGameTutorial igtc;

        public GuildResponse(TALVORA.Common.Json.Reader __reader)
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
        /// Each case builds its object from the shared reader. The reader must end just past that
        /// object's closing brace for the loop to read the next key correctly.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "state": 
                this.state = __reader.GetToken().Int; 
                break;
            case "log": 
                this.log = new SCLog(__reader); 
                break;
            case "report": 
                this.report = new SCReport(__reader); 
                break;
            case "symbol": 
                this.symbol = new SCSymbol(__reader); 
                break;
            case "member": 
                this.member = new SCMember(__reader); 
                break;
            case "applicant": 
                this.applicant = new SCMember(__reader); 
                break;
            case "avator": 
                this.avator = new SCAvator(__reader); 
                break;
            case "info": 
                this.info = new SCInfo(__reader); 
                break;
            case "join": 
                this.join = new SCGuild(__reader); 
                break;
            case "activity": 
                this.activity = new SCActivity(__reader); 
                break;
            case "igt": 
                this.igt = new global::Peltevex.Http.Tutorial.SCInGameTutorial(__reader); 
                break;
            case "igts": 
                this.igts = new global::Peltevex.Http.Tutorial.SCInGameTutorial(__reader); 
                break;
            case "igtc": 
                this.igtc = new global::Peltevex.Http.Tutorial.SCInGameTutorial(__reader); 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
