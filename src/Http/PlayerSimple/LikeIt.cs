/*
 * Sends one user_id to LikeIt.do and reads back a single SCPrize reward. Create builds the
 * request, and construction runs Setting, which fills the connection settings and registers the
 * request with TALVORA.Http.Manager. Parse runs LikeItResponse over the reply and then copies
 * res_code and msg onto the request.
 */
using System;
using Peltevex.Http.Prize;
namespace Peltevex.Http.PlayerSimple
{
	/// <summary>HTTP API 要求</summary>
	public class LikeItRequest : TALVORA.Http.Request
	{
		public int user_id;	 // ユーザーのID
		private LikeItRequest()
		{
			this.Setting();
		}
		private LikeItRequest(int user_id)
		{
			// user_id is assigned before Setting registers the request; Create() with no argument
			// sends user_id 0.
			this.user_id = user_id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "LikeIt.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new LikeItRequest</summary>
		public static LikeItRequest Create()
		{
			return new LikeItRequest();
		}

		/// <summary>new LikeItRequest</summary>
		public static LikeItRequest Create(int user_id)
		{
			return new LikeItRequest(user_id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("user_id", this.user_id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			LikeItResponse response = new LikeItResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class LikeItRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class LikeItResponse : TALVORA.Http.Response
	{
		/// <summary>『いいね』配布 報酬</summary>
		public Peltevex.Http.Prize.SCPrize reward;

		public LikeItResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				// The loop ends at the closing brace and treats any token other than a brace as a
				// key.
				TALVORA.Common.Json.Token tk = __reader.GetToken();
				if (tk.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (tk.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "reward": {
					// The SCPrize constructor reads the reward value from the shared reader; if
					// the key is absent, reward stays null.
					this.reward = new Peltevex.Http.Prize.SCPrize(__reader);
				}
				break;
			default:
				// Keys other than reward go to the base Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class LikeItResponse : TALVORA.Http.Response
}
