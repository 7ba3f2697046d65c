/*
 * Sends the devil card capacity-up exec request, sets error when the result code is nonzero, and
 * passes the response (null if it is not the capacity-up type) and the code to the optional
 * callback.
 */
using System;
using Peltevex.Game;
using Peltevex.Http.Devil;

namespace Peltevex.Game.DevilCapup
{
	public class Connect
	{
		public bool error;

		public void RequestDevilCapupExec(Action<DevilCardCapacityUpExecResponse, int> callback)
		{
			Game.Connect.Request(
				DevilCardCapacityUpExecRequest.Create(),
				delegate(TALVORA.Http.Response _res, int _res_code, string _error_msg)
				{
					this.error = (_res_code != 0);
					DevilCardCapacityUpExecResponse res = _res as DevilCardCapacityUpExecResponse;
					if (callback != null)
					{
						callback(res, _res_code);
					}
				},
				true,
				false,
				false);
		}
	}
}
