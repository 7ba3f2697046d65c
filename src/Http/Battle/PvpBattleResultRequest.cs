/*
 * Builds and sends the PvP battle result call: a POST to PvpBattleResult.do on the server entry
 * keyed "sim", carrying twelve form fields. Instances come only from the two Create methods,
 * because both constructors are private, and each constructor ends by calling Setting. Setting
 * fills in the connection settings and registers the request with TALVORA.Http.Manager. SetupField
 * writes the fields as strings, and Parse turns the reply text into a PvpBattleResultResponse and
 * copies its result code and message onto the request.
 */
namespace Peltevex.Http.Battle
{
    public class PvpBattleResultRequest : TALVORA.Http.Request
    {
        public int enemy_user_id;

        public int result;

        public string an_info;

        public string item_use;

        public string df_info;

        public int smn_change;

        public long max_damage;

        public int turn;

        public int p_act;

        public int e_act;

        public int mem_cnt;

        public int dtcr_err;

        // デフォルトコンストラクタ
        private PvpBattleResultRequest()
        {
            // Setting runs in both constructors, so every instance is registered through
            // TALVORA.Http.Manager.Add.
            this.Setting();
        }

        // 全フィールド指定のコンストラクタ
        private PvpBattleResultRequest(int enemy_user_id, int result, string an_info, string item_use, string df_info, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
        {
            // Fields are assigned before Setting runs, so the values are already in place when the
            // request is registered.
            this.enemy_user_id = enemy_user_id;
            this.result = result;
            this.an_info = an_info;
            this.item_use = item_use;
            this.df_info = df_info;
            this.smn_change = smn_change;
            this.max_damage = max_damage;
            this.turn = turn;
            this.p_act = p_act;
            this.e_act = e_act;
            this.mem_cnt = mem_cnt;
            this.dtcr_err = dtcr_err;
            this.Setting();
        }

        // セットアップ処理
        private void Setting()
        {
            this.Url = "PvpBattleResult.do";
            // Server and UserAgent are both looked up with the same "sim" key.
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;
            this.IsPostMethod = true;
            // Registration is the last step, after every connection setting has been filled in.
            TALVORA.Http.Manager.Add(this);
        }

        // 生成
        public static PvpBattleResultRequest Create()
        {
            // Leaves every field at its default (0 for numbers, null for the three strings) and
            // still registers the request.
            return new PvpBattleResultRequest();
        }

        // 生成
        public static PvpBattleResultRequest Create(int enemy_user_id, int result, string an_info, string item_use, string df_info, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
        {
            return new PvpBattleResultRequest(enemy_user_id, result, an_info, item_use, df_info, smn_change, max_damage, turn, p_act, e_act, mem_cnt, dtcr_err);
        }

        // フィールドの追加
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // Numeric fields are sent as their ToString text. an_info, item_use and df_info are
            // passed as they are, including when null.
            __hc.AddField("enemy_user_id", this.enemy_user_id.ToString());
            __hc.AddField("result", this.result.ToString());
            __hc.AddField("an_info", this.an_info);
            __hc.AddField("item_use", this.item_use);
            __hc.AddField("df_info", this.df_info);
            __hc.AddField("smn_change", this.smn_change.ToString());
            __hc.AddField("max_damage", this.max_damage.ToString());
            __hc.AddField("turn", this.turn.ToString());
            __hc.AddField("p_act", this.p_act.ToString());
            __hc.AddField("e_act", this.e_act.ToString());
            __hc.AddField("mem_cnt", this.mem_cnt.ToString());
            __hc.AddField("dtcr_err", this.dtcr_err.ToString());
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            // The whole reply text is parsed as one JSON object. res_code and msg are fields
            // PvpBattleResultResponse inherits from TALVORA.Http.Response, not fields it declares.
            TALVORA.Common.Json.Reader __json_reader = new TALVORA.Common.Json.Reader(__text);
            var __res = new PvpBattleResultResponse(__json_reader);
            this.ResCode = __res.res_code;
            this.ErrMsg = __res.msg;
            return __res;
        }
    }
}
