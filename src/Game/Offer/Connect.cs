/*
 * Sends a purchase request for a limited offer with quantity 1, and hands the callback the
 * response cast to ShopBuyResponse, which is null when the cast fails.
 */
using System;
using Peltevex.Http.Shop;

namespace Peltevex.Game.Offer
{
	public class Connect
	{
		public Connect()
		{
		}

		public void RequestLimitedOfferBuy( long id, Action<Peltevex.Http.Shop.ShopBuyResponse> callback )
		{
			Peltevex.Game.Connect.Request( Peltevex.Http.Shop.ShopBuyRequest.Create( id, 1 ), (res, res_code, error_msg ) =>
			{
				var r = res as Peltevex.Http.Shop.ShopBuyResponse;

				if( callback != null )
				{
					callback( r );
				}
			} );
		}
	}
}
