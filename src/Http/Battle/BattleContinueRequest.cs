/*
 * Builds the GET request for BattleContinue.do, which carries a single integer type field, and
 * reads the reply into a BattleContinueResponse. Constructing the object sets up the endpoint and
 * hands it to TALVORA.Http.Manager. SetupField supplies the query field, and Parse copies the
 * reply's code and message back onto the request.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {

      // バトル続行
      public class BattleContinueRequest : Request
      {
        /// <summary>
        /// Sent as its decimal text; left at 0 when the parameterless Create is used.
        /// </summary>
        public int type;

        // -------------------------------------------------------------
        // 生成
        // -------------------------------------------------------------
        private BattleContinueRequest() : base() { Setting(); }

        private BattleContinueRequest(int type)
        {
          this.type = type;

          Setting();
        }

        private void Setting()
        {
          Url            = "BattleContinue.do";
          Server         = TALVORA.Http.Manager.ServerRoot["sim"];
          UserAgent      = TALVORA.Http.Manager.UserAgent["sim"];
          EncryptKey     = TALVORA.Http.Manager.AccountEncryptKey;
          TimeoutTime    = 5f;
          IsPostMethod   = false;

          // Registration happens inside the constructor, so each Create call returns an instance
          // that has already been handed to the manager.
          TALVORA.Http.Manager.Add(this);
        }

        public static BattleContinueRequest Create() { return new BattleContinueRequest(); }

        public static BattleContinueRequest Create(int type)
        {
          return new BattleContinueRequest(type);
        }

        protected override void SetupField(Connection __hc)
        {
          __hc.AddField("type", string.Format("{0}", type));
        }

        protected override Response Parse(string __text)
        {
          Reader          __reader = new Reader(__text);
          BattleContinueResponse __responseData = new BattleContinueResponse(__reader);
          ResCode = __responseData.res_code;
          ErrMsg  = __responseData.msg;
          return __responseData;
        }
      }
    }
  }
}
