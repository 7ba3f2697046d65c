/*
 * Fetches ranking data from GateDungeonRanking.do with no request fields and parses the reply into
 * a GateDungeonRankingResponse holding next_time, data_time and a ranking array. The only factory,
 * Create, runs the private constructor, whose Setting call fills in endpoint and connection
 * options and passes the instance to TALVORA.Http.Manager.Add. Parse reads the JSON object key by
 * key. The timestamps are read as Long, and ranking uses the list pattern that turns a JSON array
 * into an SCGDRanking array.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン ランキング
    /// 
    /// #### 概要
    /// ゲート式ダンジョン ランキングを取得します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonRankingRequest : TALVORA.Http.Request
    {

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonRankingRequest()
            : base()
        {
            // Setting is all the constructor does, since this request has no fields to assign.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            // Only Url sets this request apart; server, user agent and key come from the same
            // TALVORA.Http.Manager entries as the other gate dungeon requests.
            Url = "GateDungeonRanking.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonRankingRequest Create()
        {
            // SetupField adds no fields, so every request created here carries the same empty set
            // of form fields.
            var req = new GateDungeonRankingRequest();
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            // One reader over the full reply text is consumed by the response constructor before
            // the code and message are copied.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonRankingResponse response = new GateDungeonRankingResponse(__reader);
            // The request keeps the parsed res_code and msg as ResCode and ErrMsg.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン ランキングのレスポンス
    /// </summary>
    public class GateDungeonRankingResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// 次回の配信時間
        /// </summary>
        public long next_time;

        /// <summary>
        /// ランキングデータの更新時間
        /// </summary>
        public long data_time;

        /// <summary>
        /// ランキング内容
        /// </summary>
        public SCGDRanking[] ranking;


        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonRankingResponse(TALVORA.Common.Json.Reader __reader)
        {
            // With a null reader next_time and data_time stay 0 and ranking stays null.
            if (__reader == null)
            {
                return;
            }
            // Only ObjectEnd stops the loop. Other tokens except ObjectBegin are keys whose values
            // __parseResponse must consume.
            while (true)
            {
                TALVORA.Common.Json.Token n = __reader.GetToken();
                if (n.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                else if (n.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
                else __parseResponse(n.GetString(), __reader);
            }
        }

        /// <summary>
        /// フィールドごとの詳細解析
        /// </summary>
        /// <param name="__key">フィールドのキー名</param>
        /// <param name="__reader">Readerのインスタンス</param>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                // Both times are read with Long, so values above the int range are kept whole.
                case "next_time": { next_time = __reader.GetToken().Long; break; }
                case "data_time": { data_time = __reader.GetToken().Long; break; }
                case "ranking":
                    // A first token of ArrayEnd or Error, or any token other than ArrayBegin,
                    // leaves ranking null, while [] gives an empty array. Because n is scoped to
                    // the whole switch, it is declared only in this one case.
                    TALVORA.Common.Json.Token n = __reader.GetToken();
                    if (n.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (n.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (n.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<SCGDRanking> ranking__ = new System.Collections.Generic.List<SCGDRanking>();
                        while (true)
                        {
                            // For each element, ArrayEnd ends the list, Error stops it early, and
                            // null adds a null entry. Anything else has the SCGDRanking
                            // constructor continue from the reader just past that token.
                            n = __reader.GetToken();
                            if (n.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Null) ranking__.Add(null);
                            else
                            {
                                ranking__.Add(new SCGDRanking(__reader));
                            }
                        }
                        // The array is assigned even after an Error stop, holding the entries read
                        // up to that point.
                        ranking = ranking__.ToArray();
                    }
                    break;

                // Unlisted keys, such as res_code or msg, go to the base TALVORA.Http.Response
                // parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
