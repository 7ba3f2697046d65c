/*
 * Builds a GET request to atom/AtomInvite.do that sends no fields. The constructor sets the
 * server, agent, key and timeout and registers the instance with Http.Manager. Parse turns the
 * reply into an AtomInviteResponse and copies its result code and message onto the request.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Atom
{
// <summary>
/// ATOMアプリ誘致招待コード発行処理リクエスト
/// [/atom/AtomInvite.do]
/// </summary>
	public class AtomInviteRequest : TALVORA.Http.Request
	{
		// Reqest内容をセット
		private AtomInviteRequest()
		{
			Setting();
		}

		private void Setting() 
		{
			// リクエスト内容をセット
			Url			= "atom/AtomInvite.do";
			Server 		= Http.Manager.ServerRoot["sim"];
			UserAgent	= Http.Manager.UserAgent["sim"];
			EncryptKey	= Http.Manager.AccountEncryptKey;
			TimeoutTime	= 15f;

			IsPostMethod= false;

			// Registration happens inside construction, so every Create call registers a new
			// instance.
			TALVORA.Http.Manager.Add(this);
		}

		//! @brief インスタンスの作成
		public static AtomInviteRequest Create() 
		{
			return new AtomInviteRequest();
		}

		// コネクションにフィールドを追加する
		protected override void SetupField(TALVORA.Http.Connection __hc) 
		{
		}

		// パース
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader					reader  = new Reader(__text);
			AtomInviteResponse		__response = new AtomInviteResponse(reader);

			ResCode = __response.res_code;
			ErrMsg  = __response.msg;
			return __response;
		}
	}
}
