/*
 * Sends a watch request for the given devil unique ids through the shared request path, with no
 * response callback.
 */
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;

namespace Peltevex.Game.DevilList
{
	public class Connect
	{
		public Connect()
		{
		}
		public static void RequestDevilWatch( params long[] uniq )
		{
			Game.Connect.Request(
				DevilWatchRequest.Create(uniq),
				null,
				true,  // チュートリアル中のみ通信する
				false, // コールバック発火有無
				false  // 通信中ブロックの要素になるかどうか
			);
		}
	}
}
