/*
 * Requests GateDungeonFloorResume.do with no form fields and parses the reply into a
 * GateDungeonFloorResumeResponse holding dungeonId, ctx and update_step_num. The single Create
 * factory is the only way to build it. Its private constructor calls Setting, which fills in
 * endpoint and connection settings and passes the instance to TALVORA.Http.Manager.Add. Parse
 * reads the JSON object key by key and copies res_code and msg onto the request.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン フロア再開
    /// 
    /// #### 概要
    /// 進行中のゲート式ダンジョンのフロア情報を取得します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonFloorResumeRequest : TALVORA.Http.Request
    {

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonFloorResumeRequest()
            : base()
        {
            // Setting is the constructor's only work, so the instance reaches Manager.Add with no
            // request state of its own.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            // Only Url differs from the other gate dungeon requests' Setting; server, user agent
            // and key come from the same TALVORA.Http.Manager entries.
            Url = "GateDungeonFloorResume.do";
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
        public static GateDungeonFloorResumeRequest Create()
        {
            var req = new GateDungeonFloorResumeRequest();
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
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonFloorResumeResponse response = new GateDungeonFloorResumeResponse(__reader);
            // ResCode and ErrMsg are read from the response after its constructor has consumed the
            // top-level object.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン フロア再開のレスポンス
    /// </summary>
    public class GateDungeonFloorResumeResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ゲート式ダンジョンID
        /// </summary>
        public int dungeonId;

        /// <summary>
        /// フロアの情報
        /// </summary>
        public SCFloorContext ctx;

        /// <summary>
        /// フロアステップの更新回数
        /// </summary>
        public int update_step_num;


        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonFloorResumeResponse(TALVORA.Common.Json.Reader __reader)
        {
            // With a null reader dungeonId and update_step_num stay 0 and ctx stays null.
            if (__reader == null)
            {
                return;
            }
            // The loop stops only at ObjectEnd. Every other token except ObjectBegin is taken as a
            // key, and __parseResponse must consume that key's value before the next pass.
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
                // dungeonId is one Int token read right after its key; a repeated key overwrites
                // the earlier value.
                case "dungeonId": { dungeonId = __reader.GetToken().Int; break; }
                // The SCFloorContext constructor continues from the reader just past the ctx key.
                case "ctx": { ctx = new SCFloorContext(__reader); break; }
                case "update_step_num": { update_step_num = __reader.GetToken().Int; break; }

                // Unlisted keys, such as res_code or msg, are left to the base
                // TALVORA.Http.Response parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
