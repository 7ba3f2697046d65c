/*
 * Sends the growth-offer and special-shop requests through the shared game connection. Each
 * response is cast to its expected type and handed to the caller's callback. A non-zero result
 * code sets the error field, and RequestOffer also passes that field to its callback.
 */
using System;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Http;
using Peltevex.Http.Home;
using Peltevex.Http.Item;
using Peltevex.Http.Offer;
using Peltevex.Http.Present;
using Peltevex.Http.Shop;
using Peltevex.Http.Tutorial;
using Peltevex.Utility.MVC;
using Peltevex.Game;
using Peltevex.Game.Recover;
using Peltevex.Game.RewardDialog;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sound;
using TALVORA.Scene;

namespace Peltevex.Scenes.SpecialOffer
{
	public class Connect
	{
		/// <summary>
		/// Set true when either request returns a non-zero result code; nothing in this class sets
		/// it back to false.
		/// </summary>
		public bool error;
		public Connect()
		{
		}

		public void RequestGrowupOffer( Int64 offer_id, Action< GrowupOfferResponse > callback )
		{
			Peltevex.Game.Connect.Request( GrowupOfferRequest.Create( offer_id ), delegate( Response _res, int _res_code, string _error_msg )
			{
				// The cast gives null for a missing or different response type, and the callback
				// is still called with that null.
				var res = _res as GrowupOfferResponse;

				if( _res_code != 0 )
				{
					this.error = true;
				}
				
				if( callback != null )
				{
					callback( res );
				}
			} );
		}

		public void RequestOffer(Action< SpecialShopResponse, bool > callback )
		{
			Peltevex.Game.Connect.Request( SpecialShopRequest.Create(), delegate( Response _res, int _res_code, string _error_msg )
			{
				SpecialShopResponse res = _res as SpecialShopResponse;
				
				if( _res_code != 0 )
				{
					this.error = true;
				}
				
				if( callback != null )
				{
					callback( res, this.error );
				}
			} );
		}
    }
}
