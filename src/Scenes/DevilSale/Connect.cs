/*
 * Sends the sale-screen data request and the sale execution request through Game.Connect, casting
 * each response to its concrete type. Each callback stores whether the result code was nonzero in
 * error before forwarding, so Scene can read error once a request has finished.
 */
using Peltevex.Game;
using Peltevex.Http.DevilSale;

namespace Peltevex.Scenes.DevilSale
{
	public class Connect
	{
		public bool error = false;
		
		public void RequestDevilSale(System.Action<Http.DevilSale.DevilSaleResponse, int> callback)
		{
			Game.Connect.Request(DevilSaleRequest.Create(),
			                (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
								error = _res_code != 0;
								callback((Http.DevilSale.DevilSaleResponse)_res, _res_code);
			                }, true, false, false);
		}
		
		/// <summary>
		/// devils holds the ids to sell; the callback receives the same code that set error.
		/// </summary>
		public void RequestDevilSaleExec(long[] devils, System.Action<DevilSaleExecResponse, int> callback)
		{
			Game.Connect.Request(DevilSaleExecRequest.Create(devils),
			                (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
								error = _res_code != 0;
								callback((Http.DevilSale.DevilSaleExecResponse)_res, _res_code);
							}, true, false, false);
		}
	}
}
