/*
 * Sends the requests that register transfer credentials for the current account, either by hashed
 * password or by a Facebook-derived ID, through Peltevex.Game.Connect.Request. Each reply is cast
 * to its response type and given to the callback, which gets null if the cast fails; the response
 * code and error text are not passed on.
 */
using System;
using Peltevex.Http;
using Peltevex.Game;
using Peltevex.Http.Facebook;
using TALVORA.Http;

namespace Peltevex.Scenes.TransferEntry
{
	public class Connect
	{
		public Connect()
		{
		}

		public void RequestAccountTransferPasswordRegist(string account, string id, string pw, string uuid, string secure_id, Action<AccountTransferPasswordRegistResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				AccountTransferPasswordRegistRequest.Create(account, id, pw, uuid, secure_id),
				(Response _res, int _res_code, string _error_msg) => {
					var res = _res as AccountTransferPasswordRegistResponse;
					if(callback != null){
						callback(res);
					}
				}
			);	
		}

		/// <summary>
		/// The request is built from fb_user_id, uuid and secure_id.
		/// </summary>
		public void RequestAccountTransferFacebookRegist(string account, string fb_user_id, string uuid, string secure_id, Action<AccountTransferFacebookRegistResponse> callback)
		{
			Peltevex.Game.Connect.Request(
				AccountTransferFacebookRegistRequest.Create(fb_user_id, uuid, secure_id),
				(Response _res, int _res_code, string _error_msg) => {
					var res = _res as AccountTransferFacebookRegistResponse;
					if(callback != null){
						callback(res);
					}
				}
			);
		}
	}
}
