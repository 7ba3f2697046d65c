/*
 * Sends a fusion execution request for two unique ids and a result devil. On the reply it sets
 * error when the response code is nonzero, then passes the response, cast to FusionExecResponse,
 * and the code to the callback.
 */
using System;
using UnityEngine;
using Peltevex.Http;
using Peltevex.Http.Fusion;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;
using Peltevex.Game.Player;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
	public class Connect
	{
		public bool error= false;

		// 融合実行
		public void RequestFusionExec(long uniqA, long uniqB, int resultDevil, Action<FusionExecResponse, int> callback) {
			var req = FusionExecRequest.Create(
			                                   uniqA,
			                                   uniqB,
			                                   resultDevil
			);
			Game.Connect.Request(req, (res, res_code, error_msg) => {
					error = res_code != 0;
					callback((FusionExecResponse)res, res_code);
			});
		}
	}
}
