/*
 * Builds a GET request for DailyShop.do and parses its JSON reply into item and prize arrays, an
 * update price and time, and nested resource, facility and tutorial objects. Create is the only
 * way to get a request: the private constructor sets the endpoint, server, user agent, encryption
 * key, timeout and method, and then registers the request with Manager. No fields are sent. When
 * the reply arrives, Parse wraps the text in a JSON reader and builds a DailyShopResponse, which
 * walks the top-level object key by key. Parse then copies the response's result code and message
 * onto the request.
 */
using TALVORA.Common.Json;
using TALVORA.Http;
using System;

namespace Peltevex.Http.Daily
{
    /// <summary>
    /// 
    /// ゲーム内交換所
    /// 
    /// ゲーム内交換所の更新する
    /// 
    ///     お金かアイテムと交換してくれるリスト
    ///     
    /// </summary>
    /// <example>
    /// 
    /// http://server/DailyShop.do
    /// 
    /// </example>
    public class DailyShopRequest : Request
    {
        /// <summary>
        /// Private, so instances come only from Create; the constructor both configures the request
        /// and registers it.
        /// </summary>
        private DailyShopRequest() 
        {
            Setting();
        }

        private void Setting()
        {
            // Relative path, paired with the server root chosen on the next line.
            Url = "DailyShop.do";
			// Uses the "sim" entry for both the server root and the user agent.
			Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            // The account key is read when the request is built, so it must already be set on
            // Manager by then.
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // Registration happens in the constructor, so each Create call adds a new request to
            // Manager.
            Manager.Add(this);
        }

        /// <summary>
        /// リクエストを生成する
        /// </summary>
        /// <returns>DailyShopのリクエスト</returns>
        public static DailyShopRequest Create( )
        {
            var ret = new DailyShopRequest();

            return ret;
        }


        /// <summary>
        /// Left empty, so the request sends no fields.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        /// <summary>
        /// The reader starts at the beginning of the text, so the response constructor sees the
        /// top-level opening brace first.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            var reader = new TALVORA.Common.Json.Reader(__text);
            var response = new DailyShopResponse(reader);
            // res_code and msg are inherited Response fields; copying them here lets the request
            // expose the result code and error message.
            this.ResCode = response.res_code;
            this.ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// 
    /// ゲーム内交換所
    /// 
    /// 返答形式
    /// 
    /// </summary>
    /// <example>
    /// {
    /// "prizes": 
    /// ,"get_prize_idx":0
    /// ,"update_price":0
    /// ,"update_ts":0
    /// ,"resource": 
    /// 	,"res_all":""
    /// 	,"hp_recover_ts":0
    /// 	ユーザーのリソース
    /// 
    /// ,"mp_recover_ts":0
    /// ,"items": 
    /// ,"igt": 
    /// 	ゲーム内チュートリアルステージ番号 (ミッションタイミング)
    /// 
    /// ,"facility": 
    /// 
    /// }
    /// </example>
    public class DailyShopResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// 交換所のアイテムリスト
        /// </summary>
        public SCItem[] items;

        /// <summary>
        /// 交換所のプライズリスト
        /// 
        /// item と 対象物のIDが一致する
        /// </summary>
        public Peltevex.Http.Prize.SCPrize[] prizes;

        /// <summary>
        /// 交換所確認時、貰ったアイテムのindexリスト
        /// 
        /// (server無視、client情報取得用)
        /// </summary>
        public int get_prize_idx;

        /// <summary>
        /// 交換所のアイテム更新に必要な金額
        /// </summary>
        public int update_price;

        /// <summary>
        /// ユーザーリソース
        /// 
        /// body 参照
        /// </summary>
        public Peltevex.Http.User.SCResource resource;

        /// <summary>
        /// 交換所のアイテム更新時間
        /// </summary>
        public long update_ts;

        /// <summary>
        /// 施設の状態
        /// </summary>
        public Peltevex.Http.Facility.SCFacility facility;

        /// <summary>
        /// ゲーム内チュートリアルステージ番号
        /// 
        /// ミッションタイミング
        /// </summary>
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// Walks the top-level object; a null reader leaves every field at its default.
        /// </summary>
        public DailyShopResponse(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            while (true)
            {
                var o = __reader.GetToken();
                if (o.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
                {
                    continue;
                }
                else if (o.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
                {
                    break;
                }
                else
                {
                    // Each key goes to __parseResponse, which consumes its value before the next
                    // GetToken.
                    this.__parseResponse(o.GetString(), __reader);
                }
            }
        }

        /// <summary>
        /// Handles this response's own keys and passes every other key to the Response base parser.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {

                case "items":	// template 必須
                    {
                        // An immediate ArrayEnd or Error leaves items unchanged; any other
                        // non-array token is consumed without setting the field.
                        var o = __reader.GetToken();
                        if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd || o.type == TALVORA.Common.Json.Token.Type.Error)
                        {
                            break;
                        }

                        if (o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            var list = new System.Collections.Generic.List<SCItem>();
                            while (true)
                            {
                                o = __reader.GetToken();
                                if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd || o.type == TALVORA.Common.Json.Token.Type.Error)
                                {
                                    break;
                                }
                                else if (o.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    // JSON nulls keep their slot as null entries, so the indices
                                    // match the JSON array.
                                    list.Add(null);
                                }
                                else
                                {
                                    // The loop's GetToken already consumed the element's opening
                                    // brace, so SCItem reads from its first key.
                                    list.Add(new SCItem(__reader));
                                }
                            }
                            this.items = list.ToArray();
                        }
                    }
                    break;

                // Same array handling as items, producing SCPrize entries.
                case "prizes":	// template 必須
                    {
                        var o = __reader.GetToken();
                        if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd || o.type == TALVORA.Common.Json.Token.Type.Error)
                        {
                            break;
                        }

                        if (o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            var list = new System.Collections.Generic.List<Peltevex.Http.Prize.SCPrize>();
                            while (true)
                            {
                                o = __reader.GetToken();
                                if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd || o.type == TALVORA.Common.Json.Token.Type.Error)
                                {
                                    break;
                                }
                                else if (o.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    list.Add(null);
                                }
                                else
                                {
                                    list.Add(new Peltevex.Http.Prize.SCPrize(__reader));
                                }
                            }
                            this.prizes = list.ToArray();
                        }
                    }
                    break;

                case "get_prize_idx":
                    // Single int token; if the key is absent the field stays 0.
                    this.get_prize_idx = __reader.GetToken().Int;
                    break;

                case "update_price":
                    this.update_price = __reader.GetToken().Int;
                    break;

                case "resource":	// Peltevex.Http.User.SCResource 任意
                    // The nested constructor reads the whole object value from the reader itself,
                    // so no token is taken here first.
                    this.resource = new Peltevex.Http.User.SCResource(__reader);
                    break;

                case "update_ts":
                    // Read as a long, unlike the int fields above.
                    this.update_ts = __reader.GetToken().Long;
                    break;

                case "facility":	// Peltevex.Http.Facility.SCFacility 任意
                    // Parsed the same way as resource.
                    this.facility = new Peltevex.Http.Facility.SCFacility(__reader);
                    break;

                case "igt":	// Peltevex.Http.Tutorial.SCInGameTutorial 任意
                    // Parsed the same way as resource, with the nested constructor consuming the
                    // whole object.
                    this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    break;

                default:
                    // Keys not handled here go to the Response base class.
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
