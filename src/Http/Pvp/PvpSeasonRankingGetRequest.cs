/*
 * Requests PvpSeasonRankingGet.do with two integers, start and end, and parses a reply holding
 * SCRank entries and an SCInGameTutorial object. Create stores the pair. Setting then configures
 * the "sim" server and user agent, the account key, timeout and non-POST method, and passes the
 * request to TALVORA.Http.Manager.Add. SetupField sends both numbers as text, and Parse copies the
 * reply's res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpSeasonRankingGet.do
    public class PvpSeasonRankingGetRequest : Request {
        /// <summary>
        /// Both values are sent unchanged; the parameterless Create leaves both at 0.
        /// </summary>
        public int start;
        public int end;
        
        #region CONSTRUCTORS
		//====================
		
        private PvpSeasonRankingGetRequest() { Setting(); }
        /// <summary>
        /// Both bounds are assigned before Setting, since Setting hands the request to the manager.
        /// </summary>
        private PvpSeasonRankingGetRequest(int start, int end) {
            this.start = start;
            this.end = end;
            Setting();
        }

        private void Setting() {
            this.Url = "PvpSeasonRankingGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpSeasonRankingGetRequest Create() { return new PvpSeasonRankingGetRequest(); }
        public static PvpSeasonRankingGetRequest Create(int start, int end) { return new PvpSeasonRankingGetRequest(start, end); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
            // Fields are added start first, then end. For example, Create(1, 50) sends start "1"
            // and end "50".
            __hc.AddField("start", start.ToString());
            __hc.AddField("end", end.ToString());
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpSeasonRankingGetResponse __res = new PvpSeasonRankingGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpSeasonRankingGetResponse : TALVORA.Http.Response {
        public SCRank[] list;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public PvpSeasonRankingGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // Opening braces are skipped and the closing brace ends parsing. Every other token
            // names a key.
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
                        // ArrayEnd or None as the value's first token leaves list null. ArrayBegin
                        // collects SCRank elements until ArrayEnd or None.
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<SCRank> __list = new List<SCRank>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // A null element is stored as null, so list can hold fewer real
                                // entries than its length.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new SCRank(__reader));
                            }
                            this.list = __list.ToArray();
                        }
                    }
                    break;
                case "igt": {
                        // The reader is handed to SCInGameTutorial without reading a token first.
                        this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    }
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
