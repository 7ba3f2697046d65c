/*
 * Sends the evolve execution request for a base devil. Zero ids are removed from the ingredient
 * array first. Item ids and their counts go as parallel arrays. As in the selection step, any
 * non-zero code sets error, and the typed response and code are passed back.
 */
using TALVORA.Http;
using System;
using UnityEngine;

namespace Peltevex.Scenes.Evolve.DoEvolve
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

		public void RequestEvolveExec( long base_devil, long[] ingredients, int[] devil_item_id, int[] devil_id_num,
            Action<Http.Evolve.EvolveExecResponse, int> callback )
        {
            // Removes the zero entries that mark empty ingredient slots.
            var test = Array.FindAll(ingredients, T => !(T == 0));

            Game.Connect.Request( Http.Evolve.EvolveExecRequest.Create( base_devil, test, devil_item_id, devil_id_num ), 
                (  _res,  _res_code,  _error_msg) =>
                {
                    error = !(_res_code == 0);
                    callback(_res as Http.Evolve.EvolveExecResponse, _res_code);
                }
            );
        }
	}
}
