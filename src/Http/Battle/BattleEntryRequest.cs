/*
 * Builds the GET request for BattleEntry.do from nine values given to Create, and parses the reply
 * into a BattleEntryResponse. The constructor copies the arguments, sets the endpoint, server,
 * user agent, key, timeout and method, then registers the instance with TALVORA.Http.Manager.
 * SetupField turns every value into text fields, and Parse hands the reply text to the response
 * class and copies its result code and message.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {

      // バトルエントリー
      public class BattleEntryRequest : Request
      {
        public int stage;
        public int main_smn;
        public int sub_smn;
        public int main_idx;
        public int sub_idx;
        public int helper;
        public long smn_id;
        /// <summary>
        /// May be null or empty; in either case no card_ids field is sent.
        /// </summary>
        public long[] card_ids;
        public int is_auto;

        // -------------------------------------------------------------
        // 生成
        // -------------------------------------------------------------
        private BattleEntryRequest() : base() { Setting(); }

        /// <summary>
        /// The fields are assigned before Setting runs, so the object is fully populated by the
        /// time it is passed to the manager.
        /// </summary>
        private BattleEntryRequest(int stage, int main_smn, int sub_smn, int main_idx, int sub_idx, int helper, long smn_id, long[] card_ids, int is_auto)
        {
          this.stage = stage;
          this.main_smn = main_smn;
          this.sub_smn = sub_smn;
          this.main_idx = main_idx;
          this.sub_idx = sub_idx;
          this.helper = helper;
          this.smn_id = smn_id;
          this.card_ids = card_ids;
          this.is_auto = is_auto;

          Setting();
        }

        private void Setting()
        {
          Url            = "BattleEntry.do";
          Server         = TALVORA.Http.Manager.ServerRoot["sim"];
          UserAgent      = TALVORA.Http.Manager.UserAgent["sim"];
          EncryptKey     = TALVORA.Http.Manager.AccountEncryptKey;
          TimeoutTime    = 5f;
          IsPostMethod   = false;

          TALVORA.Http.Manager.Add(this);
        }

        public static BattleEntryRequest Create() { return new BattleEntryRequest(); }

        public static BattleEntryRequest Create(int stage, int main_smn, int sub_smn, int main_idx, int sub_idx, int helper, long smn_id, long[] card_ids, int is_auto)
        {
          return new BattleEntryRequest(stage, main_smn, sub_smn, main_idx, sub_idx, helper, smn_id, card_ids, is_auto);
        }

        protected override void SetupField(Connection __hc)
        {
          __hc.AddField("stage", string.Format("{0}", stage));
          __hc.AddField("main_smn", string.Format("{0}", main_smn));
          __hc.AddField("sub_smn", string.Format("{0}", sub_smn));
          __hc.AddField("main_idx", string.Format("{0}", main_idx));
          __hc.AddField("sub_idx", string.Format("{0}", sub_idx));
          __hc.AddField("helper", string.Format("{0}", helper));
          __hc.AddField("smn_id", string.Format("{0}", smn_id));
          // Each element becomes its own field under the same key, in array order: card_ids {11,
          // 12} yields two card_ids fields, "11" then "12".
          if(card_ids != null) {
            for(int i = 0; i < card_ids.Length; ++i) {
              __hc.AddField("card_ids", string.Format("{0}", card_ids[i]));
            }
          }
          __hc.AddField("is_auto", string.Format("{0}", is_auto));
        }

        protected override Response Parse(string __text)
        {
          Reader          __reader = new Reader(__text);
          BattleEntryResponse __responseData = new BattleEntryResponse(__reader);
          // res_code and msg are members inherited from the base Response. BattleEntryResponse
          // never assigns them, so their values depend on the base parser handling those keys.
          ResCode = __responseData.res_code;
          ErrMsg  = __responseData.msg;
          return __responseData;
        }
      }
    }
  }
}
