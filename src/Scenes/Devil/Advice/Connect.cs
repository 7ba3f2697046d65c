/*
 * Requests a devil's advice by uniq and passes the response to the callback, null if it is not
 * advice data, recording in error whether the result code was nonzero.
 */
using System;
using TALVORA.Http;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Devil.Advice
{
	public class Connect
	{
        public bool error;

		public void RequestDevilAdvice(long uniq, System.Action<DevilAdviceResponse> callback)
		{
			Game.Connect.Request(DevilAdviceRequest.Create(uniq), (res, res_code, error_msg) =>
			{
				var _res = res as DevilAdviceResponse;
                error = !(res_code == 0);
                if (callback != null)
				{
					callback(_res);
				}
			});
		}
	}
}
