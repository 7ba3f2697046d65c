/*
 * Builds a request to "AutoPlayEnd.do" that carries one int field, "type", and turns the reply
 * text into an AutoPlayEndResponse. Each constructor ends in Setting, which fixes the endpoint,
 * server, user agent, key, a timeout of 5 and non-POST, and then passes the instance to
 * Manager.Add.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.AutoPlay
{
    public class AutoPlayEndRequest : TALVORA.Http.Request
    {
        public int type;

        private AutoPlayEndRequest()
        {
            Setting();
        }

        /// <summary>
        /// type is stored before Setting runs, so the field is already set when the instance is
        /// handed to Manager.Add.
        /// </summary>
        private AutoPlayEndRequest(int type)
        {
            this.type = type;
            Setting();
        }

        private void Setting()
        {
            Url = "AutoPlayEnd.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static AutoPlayEndRequest Create()
        {
            return new AutoPlayEndRequest();
        }

        public static AutoPlayEndRequest Create(int type)
        {
            return new AutoPlayEndRequest(type);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("type", type.ToString());
        }

        /// <summary>
        /// res_code and msg are copied onto the request so the outcome can be read from the request
        /// itself.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            AutoPlayEndResponse __res = new AutoPlayEndResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
