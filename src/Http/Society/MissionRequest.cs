/*
 * Describes a parameterless, non-POST call to Mission.do whose reply is decoded into a
 * MissionResponse. Create runs Setting, which configures the call and registers it with the HTTP
 * manager. Parse copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class MissionRequest : TALVORA.Http.Request
    {
        private MissionRequest()
        {
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "Mission.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        public static MissionRequest Create()
        {
            return new MissionRequest();
        }

        /// <summary>
        /// Mission.do takes no query fields, so nothing is added.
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
            MissionResponse __res = new MissionResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
