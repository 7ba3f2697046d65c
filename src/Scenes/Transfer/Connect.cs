/*
 * Sends the account-transfer requests that sign in to an existing account, either by transfer ID
 * and hashed password or by a Facebook-derived ID, through Peltevex.Game.Connect.Request. Each
 * reply is cast with "as" to its expected response type and passed to the caller's callback. If
 * the cast fails the callback gets null, and the response code and error message are never passed
 * on.
 */
using System;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Http.Facebook;

namespace Peltevex.Scenes.Transfer
{
	public class Connect
	{
		public Connect()
		{
		}

		/// <summary>
		/// pw is sent exactly as received, so the caller must hash it first; Control passes
		/// Static.GetPasswordDigest(pw).
		/// </summary>
		public void RequestAccoutTransferPassword(
			string id, string pw,
			Action<AccountTransferResponse> callback)
		{
			//アカウント引き継ぎなので、login_type=2
			const int login_type = 2;

			Peltevex.Game.Connect.Request(
				AccountTransferRequest.Create(id, pw, login_type, Static.LanguageServerCode),
            	(Response _res, int _res_code, string _error_msg) => {
					var res = _res as AccountTransferResponse;
					if(res != null && !string.IsNullOrEmpty(res.account_id)){
						//smartbeat用ユーザー登録
						SmartBeat.SmartBeat.setUserId(res.account_id);
					}
					if(callback != null){
						callback(res);
					}
				}
            ); 
		}

		public void RequestAccountTransferFacebook(
			string fb_user_id,
			Action<AccountTransferFacebookResponse> callback)
		{
			//アカウント引き継ぎなので、login_type=2
			const int login_type = 2;

			Peltevex.Game.Connect.Request(
				AccountTransferFacebookRequest.Create(fb_user_id, login_type, Static.LanguageServerCode),
            	(Response _res, int _res_code, string _error_msg) => {
					var res = _res as AccountTransferFacebookResponse;
					if(res != null && !string.IsNullOrEmpty(res.account_id)){
						//smartbeat用ユーザー登録
						SmartBeat.SmartBeat.setUserId(res.account_id);
					}
					if(callback != null){
						callback(res);
					}
				}
			);
		}
	}
}
