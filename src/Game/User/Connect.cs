/*
 * Sends user rename and AP/BP recovery requests through Game.Connect.Request, all with the same
 * three flags. Each callback casts the response to its specific type, so a mismatched type arrives
 * as null. The error message is dropped; the recovery callbacks also receive the result code.
 */
namespace Peltevex.Game.User
{
	public class Connect
	{
		/// <summary>
		/// プレイヤー名の変更要求
		/// </summary>
		public static void RequestUserRename(string name, System.Action<Http.User.UserRenameResponse> callback)
		{
			Game.Connect.Request(Http.User.UserRenameRequest.Create(name),
			(res, res_code, error_msg) => {
				var response = res as Http.User.UserRenameResponse;
				if(callback != null)
					callback(response);
			}, true, false, false);
		}

		/// <summary>
		/// APの回復
		/// </summary>
		public static void RequestUserRecoverAp(System.Action<Http.User.UserRecoverApResponse, int> callback)
		{
			Game.Connect.Request(Http.User.UserRecoverApRequest.Create(),
			(res, res_code, error_msg) => {
				var response = res as Http.User.UserRecoverApResponse;
				if(callback != null)
					callback(response, res_code);
			}, true, false, false);
		}

		/// <summary>
		/// BPの回復
		/// </summary>
		public static void RequestUserRecoverBp(System.Action<Http.User.UserRecoverBpResponse, int> callback)
		{
			Game.Connect.Request(Http.User.UserRecoverBpRequest.Create(),
			(res, res_code, error_msg) => {
				var response = res as Http.User.UserRecoverBpResponse;
				if(callback != null)
					callback(response, res_code);
			}, true, false, false);
		}
	}
}
