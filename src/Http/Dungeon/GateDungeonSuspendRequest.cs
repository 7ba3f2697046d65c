/*
 * Sends the current map_pos, map_dir, dp, steps and front_smn to GateDungeonSuspend.do and parses
 * a reply that has no fields of its own. The two Create factories are the only way in. Each
 * private constructor ends in Setting, which sets endpoint and connection options and passes the
 * instance to TALVORA.Http.Manager.Add. SetupField writes the scalars once each and steps as one
 * repeated field per element. Parse copies res_code and msg from the parsed reply onto the
 * request.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン 中断保存
    /// 
    /// #### 概要
    /// ゲート式ダンジョン進行中に行った探索に関して、保存する情報を更新します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonSuspendRequest : TALVORA.Http.Request
    {
        /// <summary>
        /// マップ座標
        /// </summary>
        public int map_pos;

        /// <summary>
        /// マップ座標の向き
        /// </summary>
        public int map_dir;

        /// <summary>
        /// DP
        /// </summary>
        public int dp;

        /// <summary>
        /// 踏んだ履歴
        /// </summary>
        public int[] steps;

        /// <summary>
        /// 対象前シンボルマスター
        /// </summary>
        public int front_smn;

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonSuspendRequest()
            : base()
        {
            // With no arguments steps stays null, so no steps field is sent, and the four ints go
            // out as "0".
            Setting();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private GateDungeonSuspendRequest(int map_pos, int map_dir, int dp, int[] steps, int front_smn)
            : base()
        {
            this.map_pos = map_pos;
            this.map_dir = map_dir;
            this.dp = dp;
            // The caller's array is stored by reference, so edits made to it before SetupField
            // runs change what is sent.
            this.steps = steps;
            this.front_smn = front_smn;
            // Setting comes after every assignment, so Manager.Add receives the complete instance.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            Url = "GateDungeonSuspend.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // Passing the instance to the manager is the last step of construction, after all
            // options above are set.
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonSuspendRequest Create()
        {
            var req = new GateDungeonSuspendRequest();
            return req;
        }
        /// <summary>
        /// このリクエストのインスタンスの生成
        /// </summary>
        /// <param name="map_pos">マップ座標</param>
        /// <param name="map_dir">マップ座標の向き</param>
        /// <param name="dp">DP</param>
        /// <param name="steps">踏んだ履歴</param>
        /// <param name="front_smn">対象前シンボルマスター</param>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonSuspendRequest Create(int map_pos, int map_dir, int dp, int[] steps, int front_smn)
        {
            var req = new GateDungeonSuspendRequest(map_pos, map_dir, dp, steps, front_smn);
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // Scalars are added once each, in a fixed order, with steps placed between dp and
            // front_smn.
            __hc.AddField("map_pos", map_pos.ToString());
            __hc.AddField("map_dir", map_dir.ToString());
            __hc.AddField("dp", dp.ToString());
            // For steps {1, 1, 2}, three fields named steps are added with values "1", "1" and
            // "2", in array order, and duplicates are sent as they are. A null or empty array adds
            // none.
            if (steps != null)
            {
                for (int i = 0; i < steps.Length; i++)
                {
                    __hc.AddField("steps", steps[i].ToString());
                }
            }
            __hc.AddField("front_smn", front_smn.ToString());
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonSuspendResponse response = new GateDungeonSuspendResponse(__reader);
            // ResCode and ErrMsg are the only results this request takes from its response.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン 中断保存のレスポンス
    /// </summary>
    public class GateDungeonSuspendResponse : TALVORA.Http.Response
    {

        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonSuspendResponse(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves the response with nothing parsed.
            if (__reader == null)
            {
                return;
            }
            // The loop runs until ObjectEnd; each other token except ObjectBegin is passed on as a
            // key.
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
            // The switch has only its default case, so every key in the reply goes to the base
            // parser, and this response adds no state of its own.
            switch (__key)
            {

                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
