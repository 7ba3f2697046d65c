/*
 * Sends result_type to GateDungeonResult.do and parses the reply into a GateDungeonResultResponse
 * holding a prizes array and a set of int totals. Both private constructors end in Setting, which
 * sets endpoint and connection options and passes the instance to TALVORA.Http.Manager.Add, so
 * creation goes through the two Create factories. Parse walks the JSON object key by key, building
 * Peltevex.Http.Prize.SCPrizeEx elements for prizes and reading each other listed key as an Int.
 * It then copies res_code and msg onto the request.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン ゴール確認
    /// 
    /// #### 概要
    /// ゲート式ダンジョンのゴールにたどり着いたら、リザルトを表示するために必要な情報を返します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonResultRequest : TALVORA.Http.Request
    {
        /// <summary>
        /// リザルトの種類
        /// </summary>
        public int result_type;

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonResultRequest()
            : base()
        {
            // Created this way, result_type is left at 0 and is still sent as result_type="0".
            Setting();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private GateDungeonResultRequest(int result_type)
            : base()
        {
            this.result_type = result_type;
            // Setting runs after result_type is assigned, so the instance given to Manager.Add
            // already holds it.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            Url = "GateDungeonResult.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey; 
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // The manager receives the instance only after every option above is set.
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonResultRequest Create()
        {
            var req = new GateDungeonResultRequest();
            return req;
        }
        /// <summary>
        /// このリクエストのインスタンスの生成
        /// </summary>
        /// <param name="result_type">リザルトの種類</param>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonResultRequest Create(int result_type)
        {
            var req = new GateDungeonResultRequest(result_type);
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // result_type is the only field sent; for example, Create(2) adds result_type="2".
            __hc.AddField("result_type", result_type.ToString());
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonResultResponse response = new GateDungeonResultResponse(__reader);
            // ResCode and ErrMsg come from the parsed response, so the request carries the outcome
            // as well.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン ゴール確認のレスポンス
    /// </summary>
    public class GateDungeonResultResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// 獲得した報酬
        /// </summary>
        public Peltevex.Http.Prize.SCPrizeEx[] prizes;

        /// <summary>
        /// 獲得した磁硝鉄
        /// </summary>
        public int magnetite;

        /// <summary>
        /// クリア開始
        /// </summary>
        public int clearStart;

        /// <summary>
        /// クリア終了
        /// </summary>
        public int clearEnd;

        /// <summary>
        /// 経過時間
        /// </summary>
        public int duraration;

        /// <summary>
        /// バトル回数
        /// </summary>
        public int battleCount;

        /// <summary>
        /// 歩いた歩数
        /// </summary>
        public int totalStep;

        /// <summary>
        /// playerの　EXP
        /// </summary>
        public int expPlayer;

        /// <summary>
        /// パートナーのEXP
        /// </summary>
        public int exp;

        /// <summary>
        /// マッカ
        /// </summary>
        public int macca;


        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonResultResponse(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves prizes null and every int total 0.
            if (__reader == null)
            {
                return;
            }
            // The loop ends only at ObjectEnd. Every other token except ObjectBegin is read as a
            // key, and its value must be consumed by __parseResponse.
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
                // prizes uses the shared array pattern. ArrayEnd, Error or any non-ArrayBegin
                // first token leaves it null, and [] gives a zero-length array. A JSON null inside
                // the array becomes a null entry, so code reading prizes has to allow for null
                // elements.
                case "prizes":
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
                        System.Collections.Generic.List<Peltevex.Http.Prize.SCPrizeEx> prizes__ = new System.Collections.Generic.List<Peltevex.Http.Prize.SCPrizeEx>();
                        while (true)
                        {
                            n = __reader.GetToken();
                            if (n.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Null) prizes__.Add(null);
                            else
                            {
                                // The reader, already past the element's first token, goes to the
                                // SCPrizeEx constructor.
                                prizes__.Add(new Peltevex.Http.Prize.SCPrizeEx(__reader));
                            }
                        }
                        // After an Error stop the array still holds the entries read before it.
                        prizes = prizes__.ToArray();
                    }
                    break;
                // Each of these keys is one Int token read right after it; an absent key leaves
                // its field 0, and a repeated key overwrites the earlier value.
                case "magnetite": { magnetite = __reader.GetToken().Int; break; }
                // clearStart and clearEnd are read with Int, unlike the Long timestamps in the
                // ranking response, so they hold 32-bit values only.
                case "clearStart": { clearStart = __reader.GetToken().Int; break; }
                case "clearEnd": { clearEnd = __reader.GetToken().Int; break; }
                // The key is spelled duraration both here and in the field name; the case label
                // must match that spelling for the value to be picked up.
                case "duraration": { duraration = __reader.GetToken().Int; break; }
                case "battleCount": { battleCount = __reader.GetToken().Int; break; }
                case "totalStep": { totalStep = __reader.GetToken().Int; break; }
                // expPlayer and exp are separate keys, so a reply carrying only one of them leaves
                // the other at 0.
                case "expPlayer": { expPlayer = __reader.GetToken().Int; break; }
                case "exp": { exp = __reader.GetToken().Int; break; }
                case "macca": { macca = __reader.GetToken().Int; break; }

                // Keys not listed, res_code or msg for example, go to the base
                // TALVORA.Http.Response parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
