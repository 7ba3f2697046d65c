/*
 * Requests "BattleAssistThank.do" with a long id and an int tgt and parses the reply into a
 * BattleAssistThankResponse, copying res_code and msg onto the request. The two-argument
 * constructor stores id and tgt before Setting, which sets the server, user agent, key, a timeout
 * of 5 and non-POST and then registers the instance with Manager.Add.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Battle
{
    public class BattleAssistThankRequest : TALVORA.Http.Request
    {
        public long id;

        public int tgt;

        private BattleAssistThankRequest()
        {
            Setting();
        }

        private BattleAssistThankRequest(long id, int tgt)
        {
            this.id = id;
            this.tgt = tgt;
            Setting();
        }

        private void Setting()
        {
            Url = "BattleAssistThank.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static BattleAssistThankRequest Create()
        {
            return new BattleAssistThankRequest();
        }

        public static BattleAssistThankRequest Create(long id, int tgt)
        {
            return new BattleAssistThankRequest(id, tgt);
        }

        /// <summary>
        /// Both values are sent as ToString text; the parameterless Create leaves them at 0.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("id", id.ToString());
            __hc.AddField("tgt", tgt.ToString());
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            BattleAssistThankResponse __res = new BattleAssistThankResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
