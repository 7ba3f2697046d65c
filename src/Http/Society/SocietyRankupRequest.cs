/*
 * Describes a parameterless, non-POST call to SocietyRankup.do whose reply is decoded into a
 * SocietyRankupResponse. Create runs Setting, which configures the call and registers it with the
 * HTTP manager. Parse then copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SocietyRankupRequest : TALVORA.Http.Request
    {
        private SocietyRankupRequest()
        {
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "SocietyRankup.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        public static SocietyRankupRequest Create()
        {
            return new SocietyRankupRequest();
        }

        /// <summary>
        /// SocietyRankup.do takes no query fields, so nothing is added.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        /// <summary>
        /// Parse builds the reply with a fresh Reader over the whole body text.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __r = new Reader(__text);
            SocietyRankupResponse __res = new SocietyRankupResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
