/*
 * Requests FriendParty.do for one user_id by GET and parses the reply into a FriendPartyResponse,
 * which carries a summoner and a devil array. Setting runs from both private constructors. It sets
 * the "sim" server and agent, the account key and a 5-second timeout, and hands the instance to
 * Manager.Add.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Friend
{
    public class FriendPartyRequest : Request
    {
        public int user_id;

        private FriendPartyRequest()
        {
            Setting();
        }

        private FriendPartyRequest(int user_id)
        {
            this.user_id = user_id;
            Setting();
        }

        private void Setting()
        {
            Url = "FriendParty.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            Manager.Add(this);
        }

        /// <summary>
        /// This overload sends user_id as 0.
        /// </summary>
        public static FriendPartyRequest Create()
        {
            return new FriendPartyRequest();
        }

        public static FriendPartyRequest Create(int user_id)
        {
            return new FriendPartyRequest(user_id);
        }

        protected override void SetupField(Connection __hc)
        {
            // The id is sent as its decimal text.
            __hc.AddField("user_id", user_id.ToString());
        }

        protected override Response Parse(string __text)
        {
            Reader       reader   = new Reader(__text);
            FriendPartyResponse result   = new FriendPartyResponse(reader);
            // Copies the result's res_code and msg onto this request.
            ResCode = result.res_code;
            ErrMsg = result.msg;
            return result;
        }
    }
}
