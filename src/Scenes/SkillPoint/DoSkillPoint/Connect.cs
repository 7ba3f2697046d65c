/*
 * Sends the learn point execution request for a base devil, its ingredient devils, and the item id
 * and count arrays, and records whether it failed.
 */
using System;

using TALVORA.Http;

using Peltevex.Game;

using Peltevex.Http.Learn;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.SkillPoint.DoSkillPoint
{
	public class Connect
	{
		public bool error = false;
        
		//======================================================================
		//= API
		//======================================================================
        
		public void LearnPointGetExec(
			long base_devil, long[] ingredients, int[] devil_item_id, int[] devil_id_num,
			 Action<LearnPointGetExecResponse, int> callback)
		{
			Game.Connect.Request(
				LearnPointGetExecRequest.Create(base_devil, ingredients, devil_item_id, devil_id_num),
				(_res, _res_code, _error_msg) =>
				{
					// Any non-zero code sets error before the callback runs, so the callback sees
					// it.
					error = (_res_code != 0);
					callback((LearnPointGetExecResponse)_res, _res_code);
				}
			);
		}
	}
}
