/*
 * Sends a friend party request for a user and hands the response and result code to the caller.
 * The error flag is reset on each reply and set when the code is nonzero; a response of another
 * type reaches the callback as null.
 */
using System;
namespace Peltevex.Scenes.SummonerSimple {
    public class Connect {
        public bool error;
        public Connect() { }
        public void RequestFriendParty(int user_id, Action<Http.Friend.FriendPartyResponse, int> callback) {
            Game.Connect.Request(Http.Friend.FriendPartyRequest.Create(user_id),
                (_res, _res_code, _error_msg) => {
                    error = false;
                    if (_res_code != 0) {
                        error = true;
                    }
                    var res = _res as Http.Friend.FriendPartyResponse;

                    if (callback != null) {
                        callback(res, _res_code);
                    }
                }, true);
        }
    }
}
