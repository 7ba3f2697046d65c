/*
 * Sends the learn request and records in error whether the response code was nonzero. It then
 * passes the response, cast to LearnResponse, and the code to the caller.
 */
using Peltevex.Game;
using Peltevex.Http.Learn;
using System;

namespace Peltevex.Scenes.Learn
{
    public class Connect
    {
        public bool error;

        public void RequestLearn(Action<LearnResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(
                Peltevex.Http.Learn.LearnRequest.Create(),
                (_res, _res_code, _error_msg) =>
                {
                    error = !(_res_code == 0);
                    callback(_res as LearnResponse, _res_code);
                },
                true, false);
        }
    }

}
