/*
 * Issues the fieldless PvpRivalGet.do call and parses its reply into SCRival entries, an
 * SCInGameTutorial object and event_bonus. The only constructor calls Setting, which sets the URL,
 * the "sim" server and user agent, the account encryption key and the non-POST method, then passes
 * the request to TALVORA.Http.Manager.Add. Parse wraps the reply in a Reader, builds a
 * PvpRivalGetResponse and copies its res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpRivalGet.do
    public class PvpRivalGetRequest : Request {

        #region CONSTRUCTORS
		//====================
		
        private PvpRivalGetRequest() { Setting(); }
        private void Setting() {
            this.Url = "PvpRivalGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// Create is the only way to build the request, and each call passes a new instance to the
        /// manager.
        /// </summary>
        public static PvpRivalGetRequest Create() { return new PvpRivalGetRequest(); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpRivalGetResponse __res = new PvpRivalGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpRivalGetResponse : TALVORA.Http.Response {
        public SCRival[] list;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public int event_bonus;
        public PvpRivalGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // The loop reads one key per pass. For the keys handled here, __parseResponse reads
            // that key's value, leaving the reader at the next key or the closing ObjectEnd.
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
                        // ArrayEnd or None as the first token leaves list null. ArrayBegin builds
                        // a list that may be empty, so [] gives a zero-length array.
                        Token t0 = __reader.GetToken();
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<SCRival> __list = new List<SCRival>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // Null elements become null entries. The rest are built by SCRival
                                // from the same reader, after this loop has consumed each
                                // element's first token.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new SCRival(__reader));
                            }
                            this.list = __list.ToArray();
                        }
                    }
                    break;
                case "igt": {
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
