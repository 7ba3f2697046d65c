/*
 * Wraps the user devil detail request and reports its state through flags the scene polls.
 * isConnecting stays true while the request is in flight, error marks a response of the wrong
 * type, and fatalError marks a negative response code.
 */
using TALVORA.Common;
using TALVORA.Http;
using System;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Connect
		{
			public bool error;

			public bool fatalError;

			public bool isConnecting;

			public Connect()
			{
			}

			public void RequestUserDevilDetail(int user_id, long card_id, Action<Peltevex.Http.User.UserDevilDetailResponse> callback)
			{
				isConnecting = true;
				Peltevex.Game.Connect.Request(Peltevex.Http.User.UserDevilDetailRequest.Create(user_id, card_id), (Response _res, int _res_code, string _error_msg) => {
					if (!(_res is Peltevex.Http.User.UserDevilDetailResponse))
					{
						error = true;
					}
					if (callback != null)
					{
						callback(_res as Peltevex.Http.User.UserDevilDetailResponse);
					}
					// The callback has already run when isConnecting turns false.
					isConnecting = false;
					if (_res_code < 0)
					{
						fatalError = true;
					}
				}, true, false, false);
			}
		}
	}
}
