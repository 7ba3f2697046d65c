/*
 * Builds a GET request to playbit/PlaybitReward.do that carries url_scheme, platform and noah_id.
 * The constructor configures it and registers it with Http.Manager. Parse reads the reply into a
 * PlaybitRewardResponse whose result code and message are mirrored on the request.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Playbit
{
// <summary>
/// ｐｌａｙｂｉｔプロモーション補償請求リクエスト
/// [/playbit/PlaybitReward.do]
/// </summary>
	public class PlaybitRewardRequest : TALVORA.Http.Request
	{
		// カスタムURLスキーム
		public String	url_scheme;
		// プラットフォーム
		public int	platform;
		// ノアID
		public String	noah_id;

		// Reqest内容をセット
		private PlaybitRewardRequest()
		{
			// The parameterless form leaves url_scheme and noah_id null and platform 0.
			Setting();
		}

		// Reqest内容をセット
		private PlaybitRewardRequest(String url_scheme,int platform,String noah_id)
		{
			this.url_scheme = url_scheme;
			this.platform = platform;
			this.noah_id = noah_id;
			

			Setting();
		}

		
		private void Setting() 
		{
			// リクエスト内容をセット
			Url			= "playbit/PlaybitReward.do";
			Server 		= Http.Manager.ServerRoot["sim"];
			UserAgent	= Http.Manager.UserAgent["sim"];
			EncryptKey	= Http.Manager.AccountEncryptKey;
			TimeoutTime	= 15f;

			IsPostMethod= false;

			// Registration with Http.Manager is a side effect of every constructor, not a separate
			// step.
			TALVORA.Http.Manager.Add(this);
		}

		//! @brief インスタンスの作成
		public static PlaybitRewardRequest Create() 
		{
			return new PlaybitRewardRequest();
		}
		//! @brief インスタンスの作成
		public static PlaybitRewardRequest Create(String url_scheme,int platform,String noah_id) 
		{
			return new PlaybitRewardRequest(url_scheme,platform,noah_id);
		}

		// コネクションにフィールドを追加する
		protected override void SetupField(TALVORA.Http.Connection __hc) 
		{
			__hc.AddField("url_scheme",url_scheme);
			// platform is serialized with int.ToString, so 2 is sent as "2".
			__hc.AddField("platform",platform.ToString());
			__hc.AddField("noah_id",noah_id);
		}

		// パース
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader					reader  = new Reader(__text);
			PlaybitRewardResponse		__response = new PlaybitRewardResponse(reader);

			ResCode = __response.res_code;
			ErrMsg  = __response.msg;
			return __response;
		}
	}
}
