/*
 * Sends a buildup request and passes the cast response and result code to the callback. error is
 * set whenever that code is nonzero.
 */
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Http.Buildup;

namespace Peltevex.Scenes.Buildup
{
	public class Connect
	{
		public bool error = false;

		/// <summary>
		/// 編成更新
		/// </summary>
		public void RequestBuildup(System.Action<BuildupResponse, int> callback)
		{
			Peltevex.Game.Connect.Request (BuildupRequest.Create (), (Response _res, int _res_code, string _error_msg) => 
			{
				error = !(_res_code == 0);
				callback ((Peltevex.Http.Buildup.BuildupResponse)_res, _res_code);
			});
		}
	}
}
