/*
 * Sends front_smn and heal_type to GateDungeonHeal.do and parses the reply into a
 * GateDungeonHealResponse whose only own field is cp. Both private constructors run Setting, which
 * sets endpoint and connection options and passes the instance to TALVORA.Http.Manager.Add, so the
 * two Create factories are the way in. Parse walks the JSON object key by key and copies res_code
 * and msg onto the request.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン HP/SP回復
    /// 
    /// #### 概要
    /// ゲート式ダンジョンで踏んだ回復床に合わせて、HP/SPを回復させます。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonHealRequest : TALVORA.Http.Request
    {
        /// <summary>
        /// 対象シンボル
        /// </summary>
        public int front_smn;

        /// <summary>
        /// 回復の種類
        /// 1:HP,2:SP
        /// </summary>
        public int heal_type;

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonHealRequest()
            : base()
        {
            // Created this way, heal_type stays 0, outside the documented 1 and 2, and is sent as
            // "0" all the same.
            Setting();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private GateDungeonHealRequest(int front_smn, int heal_type)
            : base()
        {
            this.front_smn = front_smn;
            this.heal_type = heal_type;
            // Setting runs after both fields are set, so Manager.Add receives a filled-in
            // instance.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            Url = "GateDungeonHeal.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // Handing the instance to the manager is the final step, after Url, server, user
            // agent, key, timeout and method are all set.
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonHealRequest Create()
        {
            var req = new GateDungeonHealRequest();
            return req;
        }
        /// <summary>
        /// このリクエストのインスタンスの生成
        /// </summary>
        /// <param name="front_smn">対象シンボル</param>
        /// <param name="heal_type">回復の種類
        /// 1:HP,2:SP</param>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonHealRequest Create(int front_smn, int heal_type)
        {
            var req = new GateDungeonHealRequest(front_smn, heal_type);
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // Both values are always sent as decimal strings. For example, Create(15, 2) sends
            // front_smn="15" and heal_type="2".
            __hc.AddField("front_smn", front_smn.ToString());
            __hc.AddField("heal_type", heal_type.ToString());
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonHealResponse response = new GateDungeonHealResponse(__reader);
            // ResCode and ErrMsg are copied from the parsed response, so the request carries the
            // outcome alongside the returned object.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン HP/SP回復のレスポンス
    /// </summary>
    public class GateDungeonHealResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// DP
        /// </summary>
        public int cp;


        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonHealResponse(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves cp at 0.
            if (__reader == null)
            {
                return;
            }
            // The loop ends only at ObjectEnd. Each other token except ObjectBegin is read as a
            // key, and __parseResponse consumes its value.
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
                // cp is the one key this response reads itself; a repeated cp overwrites the
                // earlier value.
                case "cp": { cp = __reader.GetToken().Int; break; }

                // Everything else, res_code or msg for example, is passed to the base parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
