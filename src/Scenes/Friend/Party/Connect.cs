/*
 * Sends a friend-party request for one user and passes the typed response to an optional caller
 * callback.
 */
namespace Peltevex.Scenes.Friend.Party
{
    using TALVORA.Http;
    using System;
    using Peltevex.Game;
    using Peltevex.Http.Friend;
    using Peltevex.Http.Devil;

    public class Connect
    {
        public void RequestFriendParty(int user_id, Action<FriendPartyResponse> callback)
        {
            var request = FriendPartyRequest.Create(user_id);
            Peltevex.Game.Connect.Request(request, (res, res_code, error_msg) =>
            {
                // The `as` cast gives null when the response is missing or of another type, so the
                // callback can receive null.
                var responce = res as FriendPartyResponse;
                if (callback != null)
                {
                    callback(responce);
                }
            }, true, false, false);
        }

    }
}
