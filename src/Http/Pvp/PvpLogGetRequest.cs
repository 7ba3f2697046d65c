/*
 * Builds the fieldless PvpLogGet.do call and parses its reply: a list of SCLog records, an
 * SCInGameTutorial object and an event_bonus integer. Create runs Setting, which configures the
 * "sim" server, user agent and account key and then passes the request to
 * TALVORA.Http.Manager.Add. Parse reads the text, builds a PvpLogGetResponse and copies its
 * res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpLogGet.do
    public class PvpLogGetRequest : Request {

        #region CONSTRUCTORS
		//====================
		
        private PvpLogGetRequest() { Setting(); }
        private void Setting() {
            this.Url = "PvpLogGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpLogGetRequest Create() { return new PvpLogGetRequest(); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpLogGetResponse __res = new PvpLogGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpLogGetResponse : TALVORA.Http.Response {
        public SCLog[] list;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public int event_bonus;
        public PvpLogGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // ObjectBegin tokens are skipped, so the loop works whether or not the opening brace
            // is still unread. ObjectEnd ends the object.
            for (;;) {
                Token t0 = __reader.GetToken();
                if (t0.type == Token.Type.ObjectBegin)
                    continue;
                if (t0.type == Token.Type.ObjectEnd)
                    break;
                __parseResponse(t0.GetString(), __reader);
            }
        }
        protected override void __parseResponse(string __key, Reader __reader) {
            switch (__key) {
                case "list": {
                        Token t0 = __reader.GetToken();
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        // Only an ArrayBegin fills list, and an empty array gives zero entries.
                        // ArrayEnd or None as the first token leaves list null.
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<SCLog> __list = new List<SCLog>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // Non-null elements are parsed by SCLog from the shared reader.
                                // SCLog skips an ObjectBegin and stops at ObjectEnd, so it
                                // completes each element even though this loop already read that
                                // element's first token.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new SCLog(__reader));
                            }
                            this.list = __list.ToArray();
                        }
                    }
                    break;
                case "igt": {
                        // The reader is handed straight to the SCInGameTutorial constructor with
                        // no token read here first, so that constructor starts at the value's
                        // first token.
                        this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    }
                    break;
                case "event_bonus": {
                        this.event_bonus = __reader.GetToken().Int;
                    }
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
