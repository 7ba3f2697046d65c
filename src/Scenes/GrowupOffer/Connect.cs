/*
 * Requests one growth offer by id and returns the response through a callback that runs even on
 * failure, possibly with null. Any nonzero result code sets error, which nothing here clears.
 */
namespace Peltevex.Scenes.GrowupOffer {
//----
public class Connect {
	public	bool		error			= false;
	//========
	public Connect() {
	}

	//----
	public void RequestGrowupOffer(long offer_id, System.Action<Peltevex.Http.Home.GrowupOfferResponse> callback)
	{
		Game.Connect.Request(Http.Home.GrowupOfferRequest.Create(offer_id), (_res, _res_code, _error_msg) => {
			var response = _res as Http.Home.GrowupOfferResponse;
			if (_res_code != 0) {
				error	= true;
			}
			if(callback != null){
				callback(response);
			}
		});
	}
}
}
