/*
 * Describes a non-POST call to MissionReceive.do that sends one mission id and decodes the reply
 * into a MissionReceiveResponse. Either Create overload runs Setting, which configures the
 * endpoint and timeout and registers the request with the HTTP manager. SetupField sends the id as
 * a query field, and Parse copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class MissionReceiveRequest : TALVORA.Http.Request
    {
        public int id;

        private MissionReceiveRequest()
        {
            this.Setting();
        }

        /// <summary>
        /// The id must be set before Setting runs, because Setting registers the request with the
        /// manager.
        /// </summary>
        private MissionReceiveRequest(int id)
        {
            this.id = id;
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "MissionReceive.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// Without an argument, id stays 0 and is sent as "0".
        /// </summary>
        public static MissionReceiveRequest Create()
        {
            return new MissionReceiveRequest();
        }

        public static MissionReceiveRequest Create(int id)
        {
            return new MissionReceiveRequest(id);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // The id is sent in its decimal text form, so for example 42 is sent as "42".
            __hc.AddField("id", this.id.ToString());
        }

        /// <summary>
        /// Parse builds the reply with a fresh Reader over the whole body text.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __r = new Reader(__text);
            MissionReceiveResponse __res = new MissionReceiveResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
