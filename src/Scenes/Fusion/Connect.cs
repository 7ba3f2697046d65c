using System;
using Peltevex.Http.Fusion;

namespace Peltevex.Scenes.Fusion
{
	/// <summary>
	/// Wraps the fusion menu request. error is set from the response code, where any nonzero code
	/// counts as failure.
	/// </summary>
	public class Connect
	{
		public bool error = false;

		// 合体メニュー
		public void RequestFusion(Action<FusionResponse, int> callback) {
			Game.Connect.Request(FusionRequest.Create(), (res, res_code, error_msg) => {
					error = res_code != 0;
					// The callback runs on failure as well, with the nonzero code.
					callback(res as FusionResponse, res_code);
			});
		}
	}
}
