/*
 * Sends one summoner definition id to SummonerDetailInfo.do and reads back two strings, profile
 * and cv. Create builds the request and Setting registers it with TALVORA.Http.Manager. SetupField
 * writes id as the only field, and Parse runs the response constructor over the reply and then
 * copies res_code and msg onto the request.
 */
using System;
namespace Peltevex.Http.Party
{
	/// <summary>HTTP API 要求</summary>
	public class SummonerDetailInfoRequest : TALVORA.Http.Request
	{
		public int id;	 // 召喚士定義ID
		private SummonerDetailInfoRequest()
		{
			this.Setting();
		}
		private SummonerDetailInfoRequest(int id)
		{
			// id is assigned before Setting, so it is already in place when Manager.Add receives
			// the request.
			this.id = id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "SummonerDetailInfo.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new SummonerDetailInfoRequest</summary>
		public static SummonerDetailInfoRequest Create()
		{
			return new SummonerDetailInfoRequest();
		}

		/// <summary>new SummonerDetailInfoRequest</summary>
		public static SummonerDetailInfoRequest Create(int id)
		{
			return new SummonerDetailInfoRequest(id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id", this.id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			SummonerDetailInfoResponse response = new SummonerDetailInfoResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class SummonerDetailInfoRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class SummonerDetailInfoResponse : TALVORA.Http.Response
	{
		/// <summary>プロフィール</summary>
		public string profile;
		/// <summary>CV</summary>
		public string cv;

		public SummonerDetailInfoResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader returns at once and leaves profile and cv null.
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				TALVORA.Common.Json.Token tk = __reader.GetToken();
				if (tk.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (tk.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				// Each handler must read exactly one value: anything it leaves unread would be
				// taken as the next key by this loop.
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "profile": {
					// Each string case reads one token and stores its String; if the key is
					// missing, the field stays null.
					this.profile = __reader.GetToken().String;
				}
				break;
			case "cv": {
					this.cv = __reader.GetToken().String;
				}
				break;
			default:
				// Keys other than profile and cv go to the base Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class SummonerDetailInfoResponse : TALVORA.Http.Response
}
