/*
 * Sends one user_id to PlayerSimple.do and reads back a single Peltevex.Http.Friend.SCFriend as
 * user_data. Create builds the request, and construction registers it with TALVORA.Http.Manager
 * once Setting has filled the server, user agent, key and timeout. Parse runs the response
 * constructor over the reply and copies res_code and msg onto the request.
 */
using System;
using Peltevex.Http.Tutorial;
namespace Peltevex.Http.PlayerSimple
{
	/// <summary>HTTP API 要求</summary>
	public class PlayerSimpleRequest : TALVORA.Http.Request
	{
		public int user_id;	 // ユーザーのID
		private PlayerSimpleRequest()
		{
			this.Setting();
		}
		private PlayerSimpleRequest(int user_id)
		{
			// user_id is set before Setting, so the request is registered with its value; Create()
			// without an argument leaves 0.
			this.user_id = user_id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "PlayerSimple.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PlayerSimpleRequest</summary>
		public static PlayerSimpleRequest Create()
		{
			return new PlayerSimpleRequest();
		}

		/// <summary>new PlayerSimpleRequest</summary>
		public static PlayerSimpleRequest Create(int user_id)
		{
			return new PlayerSimpleRequest(user_id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// user_id is the only field sent, written as decimal text.
			__hc.AddField("user_id", this.user_id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PlayerSimpleResponse response = new PlayerSimpleResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PlayerSimpleRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PlayerSimpleResponse : TALVORA.Http.Response
	{
		/// <summary>ユーザーデータ</summary>
		public Peltevex.Http.Friend.SCFriend user_data;

		public PlayerSimpleResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				// Each non-brace token is a key, and its handler must read exactly one value so
				// that this loop stays aligned on keys.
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
			case "user_data": {
					// SCFriend is named with its full namespace; its constructor reads the user
					// data value from the shared reader, and user_data stays null if the key is
					// absent.
					this.user_data = new Peltevex.Http.Friend.SCFriend(__reader);
				}
				break;
			default:
				// Keys other than user_data go to the base Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PlayerSimpleResponse : TALVORA.Http.Response
}
