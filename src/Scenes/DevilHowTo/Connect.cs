/*
 * Sends the devil how-to request and records its outcome in public flags. error is set when the
 * response is missing or is not a DevilHowToResponse, and fatalError is set when the result code
 * is negative. isConnecting stays true until the callback has run.
 */
using System;

using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilHowTo {
    public class Connect {
        public bool error;
        public bool fatalError;

        public bool isConnecting;

        public Connect() {}

        public void RequestDevilHowTo(int devil_id, Action<DevilHowToResponse> callback) {
            isConnecting = true;

            Game.Connect.Request(
                DevilHowToRequest.Create(devil_id),
                (res, res_code, error_msg) => {
                    var response = res as DevilHowToResponse;
                    if (null == response) {
                        error = true;
                    }
                    if (null != callback) {
                        // The callback receives null on failure and runs before isConnecting is
                        // cleared and fatalError is set, so it cannot see either change yet.
                        callback(response);
                    }
                    isConnecting = false;
                    if(res_code < 0) {
                        fatalError = true;
                    }
                },
                true, false, false
            );
        }
    }
}
