/*
 * Builds a battle-continue request of the given type and sends it, passing the response, code and
 * error message to finished.
 */
using System;
using UnityEngine;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class Connect
        {
            public void RequestContinue(int type, System.Action<TALVORA.Http.Response, int, string> finished)
            {
                var cotinue = Http.Battle.BattleContinueRequest.Create(type);
                Game.Connect.Request(cotinue, finished);
            }
        }
    }
}
