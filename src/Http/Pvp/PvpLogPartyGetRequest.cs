/*
 * Requests PvpLogPartyGet.do for one entry picked by uniq_id and parses the party returned: an
 * array of SCDevil and one SCSummoner. Create stores uniq_id. Setting applies the "sim" server and
 * user agent, account key, timeout and non-POST flag, then passes the request to
 * TALVORA.Http.Manager.Add. SetupField later sends uniq_id as text, and Parse builds a
 * PvpLogPartyGetResponse and copies res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpLogPartyGet.do
    public class PvpLogPartyGetRequest : Request {
        /// <summary>
        /// The parameterless Create leaves this at 0, in which case SetupField sends "0".
        /// </summary>
        public long uniq_id;
        
        #region CONSTRUCTORS
		//====================
		
        private PvpLogPartyGetRequest() { Setting(); }
        /// <summary>
        /// The id is set before Setting, since Setting ends by handing the request to the manager.
        /// </summary>
        private PvpLogPartyGetRequest(long uniq_id) {
            this.uniq_id = uniq_id;
            Setting();
        }

        private void Setting() {
            this.Url = "PvpLogPartyGet.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpLogPartyGetRequest Create() { return new PvpLogPartyGetRequest(); }
        public static PvpLogPartyGetRequest Create(long uniq_id) { return new PvpLogPartyGetRequest(uniq_id); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
            // For example, a uniq_id of 9000000001 becomes the text "9000000001".
            __hc.AddField("uniq_id", uniq_id.ToString());
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpLogPartyGetResponse __res = new PvpLogPartyGetResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpLogPartyGetResponse : TALVORA.Http.Response {
        public Peltevex.Http.Devil.SCDevil[] devils;
        public Peltevex.Http.Summoner.SCSummoner summoner;
        public PvpLogPartyGetResponse(Reader __reader) {
            if (__reader == null)
                return;

            // Each non-brace token is taken as a key. __parseResponse must consume that key's
            // value, or the next value would be read as a key.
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
                case "devils": {
                        Token t0 = __reader.GetToken();
                        // ArrayEnd or None here leaves devils null. ArrayBegin starts collecting
                        // elements until ArrayEnd or None.
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // Null elements stay as null slots. Others are parsed by the
                                // SCDevil constructor reading from the same reader.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
                            }
                            this.devils = __list.ToArray();
                        }
                    }
                    break;
                case "summoner": {
                        // The reader is passed on with no token read first, so SCSummoner starts
                        // at the value's first token.
                        this.summoner = new Peltevex.Http.Summoner.SCSummoner(__reader);
                    }
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
