/*
 * Builds the fieldless PvpHistoryRankingGet.do call and reads its reply into a list of SCRank
 * entries. Create runs Setting, which fills in the "sim" server and user agent, the account
 * encryption key, a timeout of 5 and a non-POST method, then passes the request to
 * TALVORA.Http.Manager.Add. Parse wraps the reply text in a Reader, builds the response and copies
 * its res_code and msg onto the request's ResCode and ErrMsg.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpHistoryRankingGet.do
    public class PvpHistoryRankingGetRequest : Request {

        #region CONSTRUCTORS
		//====================
		
        private PvpHistoryRankingGetRequest() { Setting(); }
        private void Setting() {
            this.Url = "PvpHistoryRankingGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            // Every Create call reaches this line, so each new instance is handed to the manager
            // as soon as it is built.
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpHistoryRankingGetRequest Create() { return new PvpHistoryRankingGetRequest(); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpHistoryRankingGetResponse __res = new PvpHistoryRankingGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpHistoryRankingGetResponse : TALVORA.Http.Response {
        public SCRank[] list;
        public PvpHistoryRankingGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // Reads tokens until the closing brace. Each key is dispatched, and its value is read
            // inside __parseResponse.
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
                        // If the value opens with ArrayEnd or None, list stays null. An array with
                        // entries A, null, B becomes three slots with null in the middle.
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<SCRank> __list = new List<SCRank>();
                            for (;;) {
                                // Each element's first token is consumed here, and the SCRank
                                // constructor is then given the reader positioned after it.
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new SCRank(__reader));
                            }
                            this.list = __list.ToArray();
                        }
                    }
                    break;
                default:
                    // Any other key, with its value, is left to the base Response parser; this
                    // class handles only list.
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
