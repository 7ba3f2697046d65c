/*
 * Describes a non-POST call to SocietyExchangeExec.do that sends one uniq value and decodes the
 * reply into a SocietyExchangeExecResponse. Either Create overload runs Setting, which configures
 * the endpoint and registers the request with the HTTP manager. SetupField sends uniq, and Parse
 * copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SocietyExchangeExecRequest : TALVORA.Http.Request
    {
        public long uniq;

        private SocietyExchangeExecRequest()
        {
            this.Setting();
        }

        /// <summary>
        /// uniq is stored before Setting so that the value is in place when the request is
        /// registered.
        /// </summary>
        private SocietyExchangeExecRequest(long uniq)
        {
            this.uniq = uniq;
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "SocietyExchangeExec.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// Without an argument, uniq stays 0 and is sent as "0".
        /// </summary>
        public static SocietyExchangeExecRequest Create()
        {
            return new SocietyExchangeExecRequest();
        }

        public static SocietyExchangeExecRequest Create(long uniq)
        {
            return new SocietyExchangeExecRequest(uniq);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // uniq is a long and is sent as its decimal text; for example 9000000000 is sent as
            // "9000000000".
            __hc.AddField("uniq", this.uniq.ToString());
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __r = new Reader(__text);
            SocietyExchangeExecResponse __res = new SocietyExchangeExecResponse(__r);
            // Copies the outcome onto the request so a caller can check it there as well as on the
            // response.
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
