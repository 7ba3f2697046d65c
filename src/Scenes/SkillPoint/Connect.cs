/*
 * Wraps the learn point fetch request and records whether the last response failed.
 */
using System;

using TALVORA.Http;

using Peltevex.Game;

using Peltevex.Http.Learn;

namespace Peltevex.Scenes.SkillPoint
{
    public class Connect
    {
        public bool error = false;
        
        //======================================================================
        //= API
        //======================================================================
        
        public void RequestLearnPointGet(Action<LearnPointGetResponse, int> callback)
        {
            Game.Connect.Request(
                LearnPointGetRequest.Create(),
                (_res, _res_code, _error_msg) =>
                {
                    // error is set before the callback runs, so the callback can read it; any
                    // non-zero code counts as failure.
                    error = (_res_code != 0);
                    callback((LearnPointGetResponse)_res, _res_code);
                }
            );
        }
    }
}
