/*
 * Builds the client request for GateDungeonFloorEntry.do and turns its JSON reply into a
 * GateDungeonFloorEntryResponse. Callers go through one of the two Create factories, since both
 * constructors are private. Each constructor ends in Setting, which fills in endpoint, server,
 * user agent, key and timeout and then passes the instance to TALVORA.Http.Manager.Add. SetupField
 * writes the eight int fields as string form fields. Parse reads the reply token by token and
 * copies its res_code and msg back onto the request as ResCode and ErrMsg.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン フロア突入
    /// 
    /// #### 概要
    /// ゲート式ダンジョンのあるフロアに入ります。
    /// 常駐の場合(id 0、floor 0)、フロアデータの取得だけを行います。
    /// また、デバックの場合(main_idx、sub_idx)初期位置を決め打ちでフロア情報を取得します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonFloorEntryRequest : TALVORA.Http.Request
    {
        /// <summary>
        /// ゲート式ダンジョンID
        /// </summary>
        public int id;

        /// <summary>
        /// フロア
        /// </summary>
        public int floor;

        /// <summary>
        /// メインシンボルマスターID
        /// </summary>
        public int main_smn;

        /// <summary>
        /// サブシンボルマスターID
        /// </summary>
        public int sub_smn;

        /// <summary>
        /// フロアメインインデックス
        /// </summary>
        public int main_idx;

        /// <summary>
        /// フロアサブインデックス
        /// </summary>
        public int sub_idx;

        /// <summary>
        /// タイプ
        /// 0:未定
        /// 1:ニーベルハイムコラボ
        /// 2:ティアマトコラボ
        /// 3:ゴルトポレウスコラボ
        /// 20:Re：Zeroコラボ
        /// </summary>
        public int type;

        /// <summary>
        /// ブーストで訪れたかどうか
        /// </summary>
        public int is_boost;

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonFloorEntryRequest()
            : base()
        {
            // With no arguments every request field keeps its default 0, so SetupField later sends
            // each of the eight keys with the value "0".
            Setting();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private GateDungeonFloorEntryRequest(int id, int floor, int main_smn, int sub_smn, int main_idx, int sub_idx, int type, int is_boost)
            : base()
        {
            // All fields are set before Setting runs, so the instance is complete by the time
            // Setting hands it to TALVORA.Http.Manager.Add.
            this.id = id;
            this.floor = floor;
            this.main_smn = main_smn;
            this.sub_smn = sub_smn;
            this.main_idx = main_idx;
            this.sub_idx = sub_idx;
            this.type = type;
            this.is_boost = is_boost;
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            // Url holds only the endpoint name; the server comes separately from
            // TALVORA.Http.Manager.ServerRoot under the "sim" key.
            Url = "GateDungeonFloorEntry.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // Passing the instance to the manager is the last step, after every setting above is
            // in place. Because Setting runs in each constructor, every Create call ends with a
            // new instance given to Manager.Add.
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonFloorEntryRequest Create()
        {
            var req = new GateDungeonFloorEntryRequest();
            return req;
        }
        /// <summary>
        /// このリクエストのインスタンスの生成
        /// </summary>
        /// <param name="id">ゲート式ダンジョンID</param>
        /// <param name="floor">フロア</param>
        /// <param name="main_smn">メインシンボルマスターID</param>
        /// <param name="sub_smn">サブシンボルマスターID</param>
        /// <param name="main_idx">フロアメインインデックス</param>
        /// <param name="sub_idx">フロアサブインデックス</param>
        /// <param name="type">タイプ
        /// 0:未定
        /// 1:ニーベルハイムコラボ
        /// 2:ティアマトコラボ
        /// 3:ゴルトポレウスコラボ
        /// 20:Re：Zeroコラボ</param>
        /// <param name="is_boost">ブーストで訪れたかどうか</param>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonFloorEntryRequest Create(int id, int floor, int main_smn, int sub_smn, int main_idx, int sub_idx, int type, int is_boost)
        {
            var req = new GateDungeonFloorEntryRequest(id, floor, main_smn, sub_smn, main_idx, sub_idx, type, is_boost);
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // Each value is sent as its decimal string, and every field is added even when it is
            // zero. For example, id 12 and floor 3 become id="12" and floor="3".
            __hc.AddField("id", id.ToString());
            __hc.AddField("floor", floor.ToString());
            __hc.AddField("main_smn", main_smn.ToString());
            __hc.AddField("sub_smn", sub_smn.ToString());
            __hc.AddField("main_idx", main_idx.ToString());
            __hc.AddField("sub_idx", sub_idx.ToString());
            __hc.AddField("type", type.ToString());
            __hc.AddField("is_boost", is_boost.ToString());
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            // The whole reply text goes into one JSON reader, and the response constructor
            // consumes its top-level object.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonFloorEntryResponse response = new GateDungeonFloorEntryResponse(__reader);
            // ResCode and ErrMsg are copied from the parsed response, so the request itself
            // carries the result code and message.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン フロア突入のレスポンス
    /// </summary>
    public class GateDungeonFloorEntryResponse : TALVORA.Http.Response
    {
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
        public GateDungeonFloorEntryResponse(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves ctx null and update_step_num 0.
            if (__reader == null)
            {
                return;
            }
            // Tokens are pulled until ObjectEnd. ObjectBegin is skipped, and any other token is
            // read as a key and handed to __parseResponse. That method must consume the key's
            // value, so that the next token read here is again a key.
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
                // SCFloorContext's constructor receives the reader positioned just after the ctx
                // key. If the key appears twice, the later value replaces the earlier one.
                case "ctx": { ctx = new SCFloorContext(__reader); break; }
                // A single Int token follows the key.
                case "update_step_num": { update_step_num = __reader.GetToken().Int; break; }

                // Any key not listed, res_code or msg for example, goes to the base
                // TALVORA.Http.Response parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
