/*
 * Builds the GET request to RegistNoahId.do at the server root and sends noah_id as its only
 * field. Construction applies the shared settings and registers the instance with Http.Manager.
 * Parse yields a RegistNoahIdResponse whose result code and message are copied onto the request.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Noah
{
// <summary>
///  端末ID登録＆取得リクエスト
/// [/RegistNoahId.do]
/// </summary>
	public class RegistNoahIdRequest : TALVORA.Http.Request
	{
		// ノア用ID
		public String	noah_id;

		// Reqest内容をセット
		private RegistNoahIdRequest()
		{
			Setting();
		}

		// Reqest内容をセット
		private RegistNoahIdRequest(String noah_id)
		{
			this.noah_id = noah_id;
			

			Setting();
		}

		
		private void Setting() 
		{
			// リクエスト内容をセット
			Url			= "RegistNoahId.do";
			Server 		= Http.Manager.ServerRoot["sim"];
			UserAgent	= Http.Manager.UserAgent["sim"];
			EncryptKey	= Http.Manager.AccountEncryptKey;
			TimeoutTime	= 15f;

			IsPostMethod= false;

			TALVORA.Http.Manager.Add(this);
		}

		//! @brief インスタンスの作成
		public static RegistNoahIdRequest Create() 
		{
			// This form leaves noah_id null, and SetupField still passes that to AddField.
			return new RegistNoahIdRequest();
		}
		//! @brief インスタンスの作成
		public static RegistNoahIdRequest Create(String noah_id) 
		{
			return new RegistNoahIdRequest(noah_id);
		}

		// コネクションにフィールドを追加する
		protected override void SetupField(TALVORA.Http.Connection __hc) 
		{
			__hc.AddField("noah_id",noah_id);
		}

		// パース
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader					reader  = new Reader(__text);
			RegistNoahIdResponse		__response = new RegistNoahIdResponse(reader);

			ResCode = __response.res_code;
			ErrMsg  = __response.msg;
			return __response;
		}
	}
}
