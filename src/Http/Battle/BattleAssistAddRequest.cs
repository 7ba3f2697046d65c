/*
 * Requests "BattleAssistAdd.do" with no fields and parses the reply into a
 * BattleAssistAddResponse, copying its res_code and msg onto the request. Setting configures the
 * sim server, user agent, account key, a timeout of 5 and non-POST, then registers the instance
 * with Manager.Add.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Battle
{
    public class BattleAssistAddRequest : TALVORA.Http.Request
    {
        private BattleAssistAddRequest()
        {
            Setting();
        }

        private void Setting()
        {
            Url = "BattleAssistAdd.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static BattleAssistAddRequest Create()
        {
            return new BattleAssistAddRequest();
        }

        /// <summary>
        /// Nothing is sent, since this request has no parameters.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            BattleAssistAddResponse __res = new BattleAssistAddResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
