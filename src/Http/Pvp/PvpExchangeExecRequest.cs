/*
 * Builds the PvpExchangeExec.do call and reads its reply. Create sets uniq. Setting then picks the
 * "sim" server and user agent, the account encryption key and a non-POST method, and passes the
 * request to TALVORA.Http.Manager.Add. SetupField sends uniq as a text field. Parse reads the
 * reply into a PvpExchangeExecResponse and copies its res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
	// PvpExchangeExec.do
    public class PvpExchangeExecRequest : Request {
        public long uniq;
        
        #region CONSTRUCTORS
		//====================
		
        private PvpExchangeExecRequest() { Setting(); }
        /// <summary>
        /// uniq is stored before Setting runs, because Setting ends by handing this object to the
        /// manager. The parameterless Create leaves it at 0, which SetupField then sends as "0".
        /// </summary>
        private PvpExchangeExecRequest(long uniq) {
            this.uniq = uniq;
            Setting();
        }

        private void Setting() {
            this.Url = "PvpExchangeExec.do";
           
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];

            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5f;
            this.IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static PvpExchangeExecRequest Create() { return new PvpExchangeExecRequest(); }
        public static PvpExchangeExecRequest Create(long uniq) { return new PvpExchangeExecRequest(uniq); }
        
		//====================
		#endregion CONSTRUCTORS

        protected override void SetupField(Connection __hc) {
            // For example, Create(1200) sends the field uniq with the text "1200".
            __hc.AddField("uniq", uniq.ToString());
        }
        protected override TALVORA.Http.Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            PvpExchangeExecResponse __res = new PvpExchangeExecResponse(__reader);
            // The request's ResCode and ErrMsg mirror the parsed reply, so both values are also
            // held on the request after parsing.
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }

    public class PvpExchangeExecResponse : TALVORA.Http.Response {
        public Peltevex.Http.Shop.SCProductItem[] item_list;
        public int pvp_coin;
        public PvpExchangeExecResponse(Reader __reader) {
            if (__reader == null)
                return;

            // Skips the opening brace and stops at the closing one. Every other token is treated
            // as a key, and __parseResponse must consume that key's value.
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
                case "item_list": {
                        Token t0 = __reader.GetToken();
                        // A first token of ArrayEnd or None leaves item_list null. Only ArrayBegin
                        // builds a list, so an empty JSON array gives a zero-length array, not
                        // null.
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Shop.SCProductItem> __list = new List<Peltevex.Http.Shop.SCProductItem>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                // JSON nulls are kept as null slots, so [{...}, null] yields two
                                // entries with the second null.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new Peltevex.Http.Shop.SCProductItem(__reader));
                            }
                            this.item_list = __list.ToArray();
                        }
                    }
                    break;
                case "pvp_coin": {
                        this.pvp_coin = __reader.GetToken().Int;
                    }
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
