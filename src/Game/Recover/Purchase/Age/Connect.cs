/*
 * Sends the age change request for a year and month and passes the response to the callback, as
 * null when the response is of another type.
 */
using System;
using TALVORA.HttpRequest.InAppPurchase;
using Peltevex.Game;

namespace Peltevex.Game.Recover.Purchase.Age
{
	public class Connect
	{
		public static void RequestUserAgeChangeExec(int year, int month, Action<UserAgeChangeExecResponse> callback)
		{
			Game.Connect.Request( UserAgeChangeExecRequest.Create(year, month, 1), (_res, _res_code, _error_msg) =>
			{
				UserAgeChangeExecResponse res = _res as UserAgeChangeExecResponse;
				if( callback != null )
					callback(res);
			});
		}
	}
}
