/*
 * Wraps three exchange requests to the server. Each one hands its typed response to an optional
 * callback once the request finishes. Each result sets the shared error flag from the response
 * code. The PvP request also sets errorTransToMap or errorTransToTitle, and nothing here resets
 * those two flags, so an instance keeps reporting the route of an earlier failure.
 */
namespace Peltevex.Scenes.Exchange
{
	public class Connect
	{
		public bool error;
		public bool errorTransToTitle;
		public bool errorTransToMap;

		public Connect()
		{
		}

		public void RequestExchange(System.Action<Peltevex.Http.Society.SocietyExchangeResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				Peltevex.Http.Society.SocietyExchangeRequest.Create(),
				finished: (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
					// The as-cast gives null for a missing or differently typed response, and
					// callers treat null as a failed request.
					Peltevex.Http.Society.SocietyExchangeResponse res = _res as Peltevex.Http.Society.SocietyExchangeResponse;

					this.error = false;
					// Any nonzero code marks an error, but the response is still passed on, so
					// callers check it themselves.
					if (_res_code != 0)
					{
						this.error = true;
					}

					if(callback != null)
					{
						callback(res);
					}

				}
			);
		}

		/// <summary>
		/// uniq identifies the product to exchange and comes from the tapped item.
		/// </summary>
		public void RequestExchangeExec(
			long uniq,
			System.Action<Peltevex.Http.Society.SocietyExchangeExecResponse> callback
		)
		{
			Peltevex.Game.Connect.Request(
				Peltevex.Http.Society.SocietyExchangeExecRequest.Create(uniq),
				finished: (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {

					Peltevex.Http.Society.SocietyExchangeExecResponse res = _res as Peltevex.Http.Society.SocietyExchangeExecResponse;

					this.error = false;
					if (_res_code != 0)
					{
						this.error = true;
					}

					if(callback != null)
					{
						callback(res);
					}

				}
			);

		}

		public void PvpExchange(
			System.Action<Peltevex.Http.Pvp.PvpExchangeResponse, int> callback
		)
		{
			Peltevex.Game.Connect.Request(
				Peltevex.Http.Pvp.PvpExchangeRequest.Create(),
				finished: (TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
					// Codes that send the player back to the map are handled first. The callback
					// gets null plus the code, so the caller can skip its own title return.
					if( Peltevex.Game.Pvp.Utility.IsTransToMap(_res_code, true) )
					{
						this.errorTransToMap = true;
						this.error = true;
						if(callback != null)
						{
							callback(null, _res_code);
						}
						return;
					}
					
					Peltevex.Http.Pvp.PvpExchangeResponse res = _res as Peltevex.Http.Pvp.PvpExchangeResponse;

					this.error = false;
					if (_res_code != 0)
					{
						this.errorTransToTitle = true;
						this.error = true;
					}

					if(callback != null)
					{
						callback(res, _res_code);
					}

				}
			);
		}

	}
}
