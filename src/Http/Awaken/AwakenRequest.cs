/*
 * Requests "Awaken.do" with no fields of its own and parses the reply into an AwakenResponse,
 * copying res_code and msg onto the request. It is the only request in this group with a timeout
 * of 10 instead of 5.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Awaken
{
    public class AwakenRequest : TALVORA.Http.Request
    {
        private AwakenRequest()
        {
            Setting();
        }

        private void Setting()
        {
            Url = "Awaken.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 10f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static AwakenRequest Create()
        {
            return new AwakenRequest();
        }

        /// <summary>
        /// Left empty because this endpoint sends no fields.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            AwakenResponse __res = new AwakenResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
