/*
 * Builds the boost list call and reads its reply. Create or Create(category) runs Setting, which
 * points the request at its endpoint with the manager's "sim" server, user agent and account key,
 * a timeout of 5 and a non-POST method, and then registers it with the manager. SetupField sends
 * category as text. Parse feeds the reply through BoostListResponse, whose key loop collects
 * item_list and passes other keys to the base handler, and then copies the result code and message
 * back onto the request.
 */
namespace Peltevex.Http.Item {
    using System;
    using System.Collections.Generic;

    /**
     * <summary>ブーストプレゼント一覧リクエスト</summary>
     */
    public class BoostListRequest : TALVORA.Http.Request {

        /**
        * <summary> カテゴリID </summary>
        */
        public int category;

        /**
         * <summary>デフォルトコンストラクタ</summary>
         */
        private BoostListRequest() {
           // Create() leaves category at 0, so "0" is still sent.
           Setting();
        }

        /**
        * <summary> オプションフィールドコンストラクタ </summary>
        */
        private BoostListRequest(int category) {

           // category is stored before Setting registers the request, so the manager never holds
           // an instance without it.
           this.category = category;

           Setting();
        }

        /**
         * <summary>共通Setting設定</summary>
         */
        private void Setting() {
            Url = "BoostList.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            // Registration is part of construction, so each Create call adds exactly one request
            // to the manager.
            TALVORA.Http.Manager.Add(this);
        }

        /**
        * <summary>静的コンストラクタ</summary>
        */
        public static BoostListRequest Create() {
            return new BoostListRequest();
        }

        /**
        * <summary>静的コンストラクタ</summary>
        */
        public static BoostListRequest Create(int category) {
            return new BoostListRequest(category);
        }

        /**
         * <summary>ポストフィールドの設定</summary>
        */
        protected override void SetupField(TALVORA.Http.Connection __hc) {

            // category is sent as decimal text; for example, Create(3) sends category "3".
            __hc.AddField("category", category.ToString()); // カテゴリID
        }

        /**
         * <summary>パケット変換継承クラス</summary>
         */
        protected override TALVORA.Http.Response Parse(string __text) {

            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            // The response reads the reply from this one reader, so item_list and base keys are
            // all taken from the same stream.
            BoostListResponse __response      = new BoostListResponse(__reader);

            // The code and message are copied only after parsing has finished.
            ResCode = __response.res_code;
            ErrMsg  = __response.msg;

            // データ形式で生成
            return __response;
        }
    }

    /**
     * <summary>ブーストプレゼント一覧レスポンス</summary>
     */
    public class BoostListResponse : TALVORA.Http.Response {

        /**
         * <summary> アイテムリスト</summary>
         */
        public SCPrizeItem[] item_list;

        /**
        * <summary> 構造体コンストラクタ </summary>
        * <param name="__reader"> このパケットのリーダー </param>
        */
        public BoostListResponse(TALVORA.Common.Json.Reader __reader) {
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // Each key's value is consumed in full before the next key is read.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> ymlファイル用内部関数 </summary>
        * <param name="__key"> 該当キー </param>
        * <param name="__reader"> このYMLリーダー </param>
        */
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            TALVORA.Common.Json.Token __token;
            switch (__key) {
                case "item_list":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            // Only an ArrayBegin value fills item_list; [] gives an empty array,
                            // and any other value leaves it null.
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<SCPrizeItem> __tlist = new List<SCPrizeItem>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    // A null entry is kept, so [{...}, null] gives two entries and
                                    // the second is null.
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // The element's opening token was already read above, so
                                    // SCPrizeItem starts from the element's first key.
                                    __tlist.Add(new SCPrizeItem(__reader));
                                }
                                item_list = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                // Every other key goes to the base Response handler.
                default: base.__parseResponse(__key, __reader); break;
            }
        }
    }
}
