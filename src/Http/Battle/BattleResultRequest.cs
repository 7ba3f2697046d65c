/*
 * Builds the request for BattleResult.do from fifteen values and parses the reply into a
 * BattleResultResponse. Create stores the values, and Setting configures the connection and
 * registers the instance with TALVORA.Http.Manager. SetupField writes the fields in a fixed order,
 * and Parse fills the response and copies its code and message back onto the request.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {

      // リザルト画面へ
      public class BattleResultRequest : Request
      {
        public int stage;
        public int result;
        /// <summary>
        /// Sent as one assist field per element; a null array sends none.
        /// </summary>
        public long[] assist;
        public string an_info;
        public string item_use;
        public string df_info;
        public int mission_result;
        public int defeat_count;
        public int smn_change;
        /// <summary>
        /// max_damage is a long, so values beyond the int range still go out as full decimal text.
        /// </summary>
        public long max_damage;
        public int turn;
        public int p_act;
        public int e_act;
        public int mem_cnt;
        public int dtcr_err;

        // -------------------------------------------------------------
        // 生成
        // -------------------------------------------------------------
        private BattleResultRequest() : base() { Setting(); }

        /// <summary>
        /// Fifteen positional parameters, mostly of type int; callers must keep the order exactly,
        /// since a swap still compiles.
        /// </summary>
        private BattleResultRequest(int stage, int result, long[] assist, string an_info, string item_use, string df_info, int mission_result, int defeat_count, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
        {
          this.stage = stage;
          this.result = result;
          this.assist = assist;
          this.an_info = an_info;
          this.item_use = item_use;
          this.df_info = df_info;
          this.mission_result = mission_result;
          this.defeat_count = defeat_count;
          this.smn_change = smn_change;
          this.max_damage = max_damage;
          this.turn = turn;
          this.p_act = p_act;
          this.e_act = e_act;
          this.mem_cnt = mem_cnt;
          this.dtcr_err = dtcr_err;

          Setting();
        }

        private void Setting()
        {
          Url            = "BattleResult.do";
          Server         = TALVORA.Http.Manager.ServerRoot["sim"];
          UserAgent      = TALVORA.Http.Manager.UserAgent["sim"];
          EncryptKey     = TALVORA.Http.Manager.AccountEncryptKey;
          TimeoutTime    = 5f;
          // Unlike the Continue, Entry, Next and Talk requests, this one is sent by POST.
          IsPostMethod   = true;

          TALVORA.Http.Manager.Add(this);
        }

        public static BattleResultRequest Create() { return new BattleResultRequest(); }

        public static BattleResultRequest Create(int stage, int result, long[] assist, string an_info, string item_use, string df_info, int mission_result, int defeat_count, int smn_change, long max_damage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err)
        {
          return new BattleResultRequest(stage, result, assist, an_info, item_use, df_info, mission_result, defeat_count, smn_change, max_damage, turn, p_act, e_act, mem_cnt, dtcr_err);
        }

        protected override void SetupField(Connection __hc)
        {
          // Fields are added in declaration order, with the assist entries between result and
          // an_info: stage 3, result 1 and assist {9} give stage=3, result=1, assist=9 before the
          // strings.
          __hc.AddField("stage", string.Format("{0}", stage));
          __hc.AddField("result", string.Format("{0}", result));
          if(assist != null) {
            for(int i = 0; i < assist.Length; ++i) {
              __hc.AddField("assist", string.Format("{0}", assist[i]));
            }
          }
          // The three strings go in unformatted; the numeric fields after them use string.Format.
          __hc.AddField("an_info", an_info);
          __hc.AddField("item_use", item_use);
          __hc.AddField("df_info", df_info);
          __hc.AddField("mission_result", string.Format("{0}", mission_result));
          __hc.AddField("defeat_count", string.Format("{0}", defeat_count));
          __hc.AddField("smn_change", string.Format("{0}", smn_change));
          __hc.AddField("max_damage", string.Format("{0}", max_damage));
          __hc.AddField("turn", string.Format("{0}", turn));
          __hc.AddField("p_act", string.Format("{0}", p_act));
          __hc.AddField("e_act", string.Format("{0}", e_act));
          __hc.AddField("mem_cnt", string.Format("{0}", mem_cnt));
          __hc.AddField("dtcr_err", string.Format("{0}", dtcr_err));
        }

        protected override Response Parse(string __text)
        {
          Reader          __reader = new Reader(__text);
          BattleResultResponse __responseData = new BattleResultResponse(__reader);
          // The response's res_code and msg are copied onto the request, so callers can read the
          // outcome from the request object.
          ResCode = __responseData.res_code;
          ErrMsg  = __responseData.msg;
          return __responseData;
        }
      }
    }
  }
}
