/*
 * Builds the GET request for BattleTalk.do from a target id, a selection, a talk type, two integer
 * flags and an item string, and parses the reply into a BattleTalkResponse. The nested TalkType
 * enum names the talk_type numbers. The constructor stores the values, configures the connection
 * and registers with TALVORA.Http.Manager, and SetupField sends each value as one field.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {

      // 会話
      public class BattleTalkRequest : Request
      {
        /// <summary>
        /// 会話の開始種別(talk_type). サーバーのTALK_START_TYPE_*と同じ番号.
        /// </summary>
        public enum TalkType
        {
          /// <summary>
          /// Enum values are taken from the server constants, so casting a member to int gives the
          /// number to pass as talk_type.
          /// </summary>
          normal = Peltevex.Server.Define.Game.TALK_START_TYPE_NORMAL,     // 通常
          respect = Peltevex.Server.Define.Game.TALK_START_TYPE_RESPECT,   // 尊敬
        }

        /// <summary>
        /// A long id, formatted to decimal text like the int fields.
        /// </summary>
        public long tgt;
        public int select;
        /// <summary>
        /// Stored as int rather than TalkType, so Create accepts any number; no check against the
        /// enum is made here.
        /// </summary>
        public int talk_type;
        public int is_contract;
        public int is_all_dead;
        public string item_use;

        // -------------------------------------------------------------
        // 生成
        // -------------------------------------------------------------
        private BattleTalkRequest() : base() { Setting(); }

        private BattleTalkRequest(long tgt, int select, int talk_type, int is_contract, int is_all_dead, string item_use)
        {
          this.tgt = tgt;
          this.select = select;
          this.talk_type = talk_type;
          this.is_contract = is_contract;
          this.is_all_dead = is_all_dead;
          this.item_use = item_use;

          Setting();
        }

        private void Setting()
        {
          Url            = "BattleTalk.do";
          Server         = TALVORA.Http.Manager.ServerRoot["sim"];
          UserAgent      = TALVORA.Http.Manager.UserAgent["sim"];
          EncryptKey     = TALVORA.Http.Manager.AccountEncryptKey;
          TimeoutTime    = 5f;
          IsPostMethod   = false;

          TALVORA.Http.Manager.Add(this);
        }

        public static BattleTalkRequest Create() { return new BattleTalkRequest(); }

        public static BattleTalkRequest Create(long tgt, int select, int talk_type, int is_contract, int is_all_dead, string item_use)
        {
          return new BattleTalkRequest(tgt, select, talk_type, is_contract, is_all_dead, item_use);
        }

        protected override void SetupField(Connection __hc)
        {
          __hc.AddField("tgt", string.Format("{0}", tgt));
          __hc.AddField("select", string.Format("{0}", select));
          __hc.AddField("talk_type", string.Format("{0}", talk_type));
          __hc.AddField("is_contract", string.Format("{0}", is_contract));
          __hc.AddField("is_all_dead", string.Format("{0}", is_all_dead));
          // item_use is added as given, without formatting.
          __hc.AddField("item_use", item_use);
        }

        protected override Response Parse(string __text)
        {
          Reader          __reader = new Reader(__text);
          BattleTalkResponse __responseData = new BattleTalkResponse(__reader);
          // ResCode and ErrMsg on the request mirror the parsed response's res_code and msg.
          ResCode = __responseData.res_code;
          ErrMsg  = __responseData.msg;
          return __responseData;
        }
      }
    }
  }
}
