/*
 * Sends four item requests through Peltevex.Game.Connect.Request, each passing the response cast
 * to its type to an optional callback. A failed cast passes null. Only RequestItemList updates
 * error: it resets the flag on each response and sets it when the result code is nonzero.
 */
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Http.Game;
using Peltevex.Http.Item;
using Peltevex.Http.Gacha;
using Peltevex.Http.Facility;

namespace Peltevex.Scenes.ItemList
{
	public class Connect
	{
		public bool error = false;

		public Connect()
		{
		}

		/// <summary>
		/// error reflects only the most recent item list response.
		/// </summary>
		public void RequestItemList(System.Action<ItemListResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				ItemListRequest.Create(),
				(_res, _res_code, _error_msg) => {
					// The as cast gives null when the response is missing or of another type, so
					// the callback must handle null.
					ItemListResponse res = _res as ItemListResponse;
					this.error = false;
					if (_res_code != 0) this.error = true;
					if (callback != null)
					{
						callback(res);
					}
				},
				true,
				false,
				false
			);
		}

		/// <summary>
		/// Unlike RequestItemList, this leaves error unchanged, so callers judge failure from a
		/// null response.
		/// </summary>
		public void RequestItemUse(int id, int num, System.Action<ItemUseResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				ItemUseRequest.Create(id, num, -1, -1),
				(_res, _res_code, _error_msg) => {
					ItemUseResponse res = _res as ItemUseResponse;
					if (callback != null)
					{
						callback(res);
					}
				},
				true,
				false,
				false
			);
		}

		/** 魔人の真価発動依頼*/
		public void RequestDevilSoulUse(int id, int num ,System.Action<DevilSoulUseResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				DevilSoulUseRequest.Create(id, num),
				(_res, _res_code, _error_msg) => {
					DevilSoulUseResponse res = _res as DevilSoulUseResponse;
					if (callback != null)
					{
						callback(res);
					}
				},
				true,
				false,
				false
			);
		}
		//交換アイテムを売却する
		public void RequestExchangeSell(int id, int num ,System.Action<ExchangeSellResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				ExchangeSellRequest.Create(id, num),
				(_res, _res_code, _error_msg) => {
					ExchangeSellResponse res = _res as ExchangeSellResponse;
					if (callback != null)
					{
						callback(res);
					}
				},
				true,
				false,
				false
			);
		}
	}
}
