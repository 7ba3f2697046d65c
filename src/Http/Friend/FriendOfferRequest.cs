/*
 * Builds the GET request to FriendOffer.do, which carries two integers, user_id and route, and is
 * parsed into a FriendOfferResponse. The two-argument constructor stores both values and then runs
 * Setting, which picks the "sim" server and agent, the account key and a 5-second timeout, and
 * passes the instance to Manager.Add. Create is the only public way to get one.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Friend
{
    public class FriendOfferRequest : Request
    {
        public int user_id;
        public int route;

        private FriendOfferRequest()
        {
            Setting();
        }

        private FriendOfferRequest(int user_id, int route)
        {
            this.user_id = user_id;
            this.route = route;
            Setting();
        }

        private void Setting()
        {
            Url = "FriendOffer.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            Manager.Add(this);
        }

        /// <summary>
        /// Leaves both user_id and route at 0, and both are still sent.
        /// </summary>
        public static FriendOfferRequest Create()
        {
            return new FriendOfferRequest();
        }

        public static FriendOfferRequest Create(int user_id, int route)
        {
            return new FriendOfferRequest(user_id, route);
        }

        protected override void SetupField(Connection __hc)
        {
            // Both fields are added in this order as decimal strings. For example, user_id 7 and
            // route 2 give "7" and "2".
            __hc.AddField("user_id", user_id.ToString());
            __hc.AddField("route", route.ToString());
        }

        protected override Response Parse(string __text)
        {
            Reader       reader   = new Reader(__text);
            FriendOfferResponse result   = new FriendOfferResponse(reader);
            // Copies the parsed res_code and msg onto the request.
            ResCode = result.res_code;
            ErrMsg = result.msg;
            return result;
        }
    }
}
