/*
 * Sends the evolve request and hands back the typed response and result code. It marks error for
 * any non-zero code, and the `as` cast gives null when the response is not an EvolveResponse.
 */
using TALVORA.Http;
using System;
using UnityEngine;

namespace Peltevex.Scenes.Evolve
{
	public class Connect
	{
		//==================================================
		// public
		//==================================================

        public bool error;

		//==================================================
		// method
		//==================================================

		public void RequestEvolve( Action<Http.Evolve.EvolveResponse, int> callback )
		{
            Game.Connect.Request( Http.Evolve.EvolveRequest.Create(),
                (  _res, _res_code,  _error_msg) =>
                {
                    error = !(_res_code == 0);
                    callback(_res as Http.Evolve.EvolveResponse, _res_code);
                }
            );
        }
    }
}
