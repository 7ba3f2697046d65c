/*
 * Sends "AwakenExec.do" with two fields, a long devil and an int use_scroll, each written with
 * ToString, and parses the reply into an AwakenExecResponse. Setting fixes the endpoint, server,
 * user agent, key, a timeout of 5 and non-POST, then hands the instance to Manager.Add. The
 * two-argument constructor therefore assigns both fields before Setting runs.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Awaken
{
    public class AwakenExecRequest : TALVORA.Http.Request
    {
        public long devil;

        public int use_scroll;

        private AwakenExecRequest()
        {
            Setting();
        }

        private AwakenExecRequest(long devil, int use_scroll)
        {
            this.devil = devil;
            this.use_scroll = use_scroll;
            Setting();
        }

        private void Setting()
        {
            Url = "AwakenExec.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// Both fields stay 0 here, so SetupField sends "0" for devil and for use_scroll unless
        /// they are assigned afterwards.
        /// </summary>
        public static AwakenExecRequest Create()
        {
            return new AwakenExecRequest();
        }

        public static AwakenExecRequest Create(long devil, int use_scroll)
        {
            return new AwakenExecRequest(devil, use_scroll);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("devil", devil.ToString());
            __hc.AddField("use_scroll", use_scroll.ToString());
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            AwakenExecResponse __res = new AwakenExecResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
