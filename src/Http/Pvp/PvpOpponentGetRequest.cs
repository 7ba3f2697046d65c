/*
 * Calls PvpOpponentGet.do and parses a reply with SCOpponent entries, several scalar fields and an
 * SCInGameTutorial object. The request sends one integer field, is_pay_update, which Create stores
 * first. Setting then configures the "sim" server, user agent, account key, timeout and non-POST
 * flag and calls TALVORA.Http.Manager.Add. Parse builds a PvpOpponentGetResponse and copies its
 * res_code and msg to the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpOpponentGet.do
    public class PvpOpponentGetRequest : Request {
        /// <summary>
        /// This is an int rather than a bool, sent as its decimal text. The parameterless Create
        /// leaves it at 0, while Create(1) sends "1".
        /// </summary>
        public int is_pay_update;
        
        #region CONSTRUCTORS
		//====================
		
        private PvpOpponentGetRequest() { Setting(); }
        /// <summary>
        /// Stores the flag before Setting, because Setting hands the request to the manager.
        /// </summary>
        private PvpOpponentGetRequest(int is_pay_update) {
            this.is_pay_update = is_pay_update;
            Setting();
        }

        private void Setting() {
            this.Url = "PvpOpponentGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpOpponentGetRequest Create() { return new PvpOpponentGetRequest(); }
        /// <summary>
        /// Both Create overloads add the request to the manager via Setting; only the
        /// argument-taking one sets is_pay_update.
        /// </summary>
        public static PvpOpponentGetRequest Create(int is_pay_update) { return new PvpOpponentGetRequest(is_pay_update); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
            __hc.AddField("is_pay_update", is_pay_update.ToString());
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpOpponentGetResponse __res = new PvpOpponentGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpOpponentGetResponse : TALVORA.Http.Response {
        public SCOpponent[] list;
        public long free_update_time;
        public int update_point;
        public bool is_pay_updated;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public int event_bonus;
        public int win_times;
        public long win_bonus_end_ts;
        public PvpOpponentGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // Keys may arrive in any order, and each one is dispatched to __parseResponse. Fields
            // whose keys are absent keep their defaults (0, false or null).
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
                        // ArrayEnd or None as the first token leaves list null, while an empty
                        // JSON array gives a zero-length array.
                        Token t0 = __reader.GetToken();
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<SCOpponent> __list = new List<SCOpponent>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // A JSON null element is kept as a null SCOpponent. Any other
                                // element is handed to SCOpponent, which skips ObjectBegin and
                                // reads keys until ObjectEnd, so it parses correctly after this
                                // loop consumed the element's first token.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new SCOpponent(__reader));
                            }
                            this.list = __list.ToArray();
                        }
                    }
                    break;
                case "free_update_time": {
                        // free_update_time and win_bonus_end_ts are read as Long; update_point,
                        // event_bonus and win_times are read as Int.
                        this.free_update_time = __reader.GetToken().Long;
                    }
                    break;
                case "update_point": {
                        this.update_point = __reader.GetToken().Int;
                    }
                    break;
                case "is_pay_updated": {
                        this.is_pay_updated = __reader.GetToken().Bool;
                    }
                    break;
                case "igt": {
                        // SCInGameTutorial gets the reader with no token consumed here.
                        this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    }
                    break;
                case "event_bonus": {
                        this.event_bonus = __reader.GetToken().Int;
                    }
                    break;
                case "win_times": {
                        this.win_times = __reader.GetToken().Int;
                    }
                    break;
                case "win_bonus_end_ts": {
                        this.win_bonus_end_ts = __reader.GetToken().Long;
                    }
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
