/*
 * Sends a string fcode to FriendSearch.do as a GET and parses the reply into a
 * FriendSearchResponse. Setting, called by both private constructors, sets the "sim" server and
 * agent, the account key and a 5-second timeout, and passes the instance to Manager.Add, so
 * instances from Create are ready to use.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Friend
{
    public class FriendSearchRequest : Request
    {
        public string fcode;

        private FriendSearchRequest()
        {
            Setting();
        }

        private FriendSearchRequest(string fcode)
        {
            this.fcode = fcode;
            Setting();
        }

        private void Setting()
        {
            Url = "FriendSearch.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            Manager.Add(this);
        }

        /// <summary>
        /// With no argument, fcode stays null.
        /// </summary>
        public static FriendSearchRequest Create()
        {
            return new FriendSearchRequest();
        }

        public static FriendSearchRequest Create(string fcode)
        {
            return new FriendSearchRequest(fcode);
        }

        protected override void SetupField(Connection __hc)
        {
            // Unlike the integer fields in the other friend requests, fcode is passed as-is with
            // no conversion, so the no-argument Create hands AddField a null value.
            __hc.AddField("fcode", fcode);
        }

        protected override Response Parse(string __text)
        {
            Reader       reader   = new Reader(__text);
            FriendSearchResponse result   = new FriendSearchResponse(reader);
            // Copies res_code and msg from the parsed result onto the request.
            ResCode = result.res_code;
            ErrMsg = result.msg;
            return result;
        }
    }
}
