/*
 * Describes the reward-claim GET request. Either Create overload builds an instance whose
 * constructor stores any given values, applies the shared endpoint settings and registers with
 * Http.Manager. SetupField adds the three fields to the connection under the names url_scheme,
 * platform and noah_id, and Parse reads the reply into an AtomRewardResponse.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Atom
{
// <summary>
/// ATOMアプリ誘致補償請求リクエスト
/// [/atom/AtomReward.do]
/// </summary>
	public class AtomRewardRequest : TALVORA.Http.Request
	{
		// 招待URLスキーム
		public String	url_scheme;
		// プラットフォーム
		public int	platform;
		// ノアID
		public String	noah_id;

		// Reqest内容をセット
		private AtomRewardRequest()
		{
			// The parameterless form leaves url_scheme and noah_id null and platform 0, and
			// SetupField still passes these to AddField.
			Setting();
		}

		// Reqest内容をセット
		private AtomRewardRequest(String url_scheme,int platform,String noah_id)
		{
			this.url_scheme = url_scheme;
			this.platform = platform;
			this.noah_id = noah_id;
			

			Setting();
		}

		
		private void Setting() 
		{
			// リクエスト内容をセット
			Url			= "atom/AtomReward.do";
			Server 		= Http.Manager.ServerRoot["sim"];
			UserAgent	= Http.Manager.UserAgent["sim"];
			EncryptKey	= Http.Manager.AccountEncryptKey;
			TimeoutTime	= 15f;

			IsPostMethod= false;

			TALVORA.Http.Manager.Add(this);
		}

		//! @brief インスタンスの作成
		public static AtomRewardRequest Create() 
		{
			return new AtomRewardRequest();
		}
		//! @brief インスタンスの作成
		public static AtomRewardRequest Create(String url_scheme,int platform,String noah_id) 
		{
			return new AtomRewardRequest(url_scheme,platform,noah_id);
		}

		// コネクションにフィールドを追加する
		protected override void SetupField(TALVORA.Http.Connection __hc) 
		{
			__hc.AddField("url_scheme",url_scheme);
			// platform is sent as decimal text, so 2 becomes "2".
			__hc.AddField("platform",platform.ToString());
			__hc.AddField("noah_id",noah_id);
		}

		// パース
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader					reader  = new Reader(__text);
			AtomRewardResponse		__response = new AtomRewardResponse(reader);

			ResCode = __response.res_code;
			ErrMsg  = __response.msg;
			return __response;
		}
	}
}
