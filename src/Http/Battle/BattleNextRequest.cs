/*
 * Builds the GET request for BattleNext.do from ten values: stage and wave numbers, two id arrays,
 * three strings and three counters. Like the other battle requests, the constructor stores the
 * values, configures the endpoint and connection settings, and registers itself with
 * TALVORA.Http.Manager. SetupField writes the fields, and Parse fills a BattleNextResponse and
 * copies its code and message onto the request.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {

      // 次のwaveへ
      public class BattleNextRequest : Request
      {
        public int stage;
        public int wave;
        /// <summary>
        /// thank and assist are sent as repeated fields, one per element; a null array sends none.
        /// </summary>
        public long[] thank;
        public long[] assist;
        /// <summary>
        /// an_info, item_use and df_info are passed to AddField as given, without the string.Format
        /// step used for numbers.
        /// </summary>
        public string an_info;
        public string item_use;
        public string df_info;
        public int turn;
        public int p_act;
        public int e_act;

        // -------------------------------------------------------------
        // 生成
        // -------------------------------------------------------------
        private BattleNextRequest() : base() { Setting(); }

        /// <summary>
        /// Parameters are assigned before Setting, so the registered instance already carries them.
        /// </summary>
        private BattleNextRequest(int stage, int wave, long[] thank, long[] assist, string an_info, string item_use, string df_info, int turn, int p_act, int e_act)
        {
          this.stage = stage;
          this.wave = wave;
          this.thank = thank;
          this.assist = assist;
          this.an_info = an_info;
          this.item_use = item_use;
          this.df_info = df_info;
          this.turn = turn;
          this.p_act = p_act;
          this.e_act = e_act;

          Setting();
        }

        private void Setting()
        {
          Url            = "BattleNext.do";
          Server         = TALVORA.Http.Manager.ServerRoot["sim"];
          UserAgent      = TALVORA.Http.Manager.UserAgent["sim"];
          EncryptKey     = TALVORA.Http.Manager.AccountEncryptKey;
          TimeoutTime    = 5f;
          IsPostMethod   = false;

          TALVORA.Http.Manager.Add(this);
        }

        public static BattleNextRequest Create() { return new BattleNextRequest(); }

        public static BattleNextRequest Create(int stage, int wave, long[] thank, long[] assist, string an_info, string item_use, string df_info, int turn, int p_act, int e_act)
        {
          return new BattleNextRequest(stage, wave, thank, assist, an_info, item_use, df_info, turn, p_act, e_act);
        }

        protected override void SetupField(Connection __hc)
        {
          __hc.AddField("stage", string.Format("{0}", stage));
          __hc.AddField("wave", string.Format("{0}", wave));
          // The array fields go out in a fixed order after stage and wave: every thank entry, then
          // every assist entry. For example, thank {5} with assist {7, 8} adds thank=5, assist=7,
          // assist=8.
          if(thank != null) {
            for(int i = 0; i < thank.Length; ++i) {
              __hc.AddField("thank", string.Format("{0}", thank[i]));
            }
          }
          if(assist != null) {
            for(int i = 0; i < assist.Length; ++i) {
              __hc.AddField("assist", string.Format("{0}", assist[i]));
            }
          }
          // Strings are added unformatted; what happens to a null string is left to
          // Connection.AddField.
          __hc.AddField("an_info", an_info);
          __hc.AddField("item_use", item_use);
          __hc.AddField("df_info", df_info);
          __hc.AddField("turn", string.Format("{0}", turn));
          __hc.AddField("p_act", string.Format("{0}", p_act));
          __hc.AddField("e_act", string.Format("{0}", e_act));
        }

        protected override Response Parse(string __text)
        {
          Reader          __reader = new Reader(__text);
          BattleNextResponse __responseData = new BattleNextResponse(__reader);
          ResCode = __responseData.res_code;
          ErrMsg  = __responseData.msg;
          return __responseData;
        }
      }
    }
  }
}
