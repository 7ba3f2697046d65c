/*
 * Builds the GET request to Fusion.do, which carries no fields, and parses the reply through
 * FusionResponse. Setting, run by the private constructor, sets the "sim" server and agent, the
 * account key and a 10-second timeout, and passes the instance to Manager.Add. Create is the only
 * way to obtain one.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Fusion
{
    public class FusionRequest : Request
    {
        private FusionRequest()
        {
            Setting();
        }

        private void Setting()
        {
            Url = "Fusion.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            // Twice the 5-second timeout used by the friend requests.
            TimeoutTime = 10.0f;
            IsPostMethod = false;
            Manager.Add(this);
        }

        public static FusionRequest Create()
        {
            return new FusionRequest();
        }

        /// <summary>
        /// Left empty because this call sends no query fields.
        /// </summary>
        protected override void SetupField(Connection __hc)
        {
        }

        protected override Response Parse(string __text)
        {
            Reader       reader   = new Reader(__text);
            FusionResponse result   = new FusionResponse(reader);
            // Copies the parsed res_code and msg onto the request, as the friend requests do.
            ResCode = result.res_code;
            ErrMsg = result.msg;
            return result;
        }
    }
}
