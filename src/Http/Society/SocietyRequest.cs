/*
 * Describes a parameterless, non-POST call to Society.do whose reply is decoded into a
 * SocietyResponse. Create runs Setting, which configures the call and registers it with the HTTP
 * manager. Parse then copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SocietyRequest : TALVORA.Http.Request
    {
        private SocietyRequest()
        {
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "Society.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        public static SocietyRequest Create()
        {
            return new SocietyRequest();
        }

        /// <summary>
        /// Society.do takes no query fields, so nothing is added.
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
            SocietyResponse __res = new SocietyResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
