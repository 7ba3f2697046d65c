/*
 * Sends one devil_id to PicturesRegistrationLock.do and reads back a single flag, is_lock. Create
 * builds the request, and construction registers it with TALVORA.Http.Manager after Setting fills
 * the server, user agent, key and timeout. Parse reads the reply into
 * PicturesRegistrationLockResponse and copies res_code and msg onto the request.
 */
using System;
namespace Peltevex.Http.Pictures
{
	/// <summary>HTTP API 要求</summary>
	public class PicturesRegistrationLockRequest : TALVORA.Http.Request
	{
		public int devil_id;	 // 魔王定義ID
		private PicturesRegistrationLockRequest()
		{
			this.Setting();
		}
		private PicturesRegistrationLockRequest(int devil_id)
		{
			// devil_id is set before Setting, so the registered request holds it; Create() with no
			// argument leaves it 0.
			this.devil_id = devil_id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "PicturesRegistrationLock.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PicturesRegistrationLockRequest</summary>
		public static PicturesRegistrationLockRequest Create()
		{
			return new PicturesRegistrationLockRequest();
		}

		/// <summary>new PicturesRegistrationLockRequest</summary>
		public static PicturesRegistrationLockRequest Create(int devil_id)
		{
			return new PicturesRegistrationLockRequest(devil_id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// The only field sent is devil_id, written as decimal text.
			__hc.AddField("devil_id", this.devil_id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PicturesRegistrationLockResponse response = new PicturesRegistrationLockResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PicturesRegistrationLockRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PicturesRegistrationLockResponse : TALVORA.Http.Response
	{
		/// <summary>ロックされているかどうか</summary>
		public bool is_lock;

		public PicturesRegistrationLockResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				// Tokens are read until the closing brace; an opening brace is skipped and any
				// other token is treated as a key.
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
			case "is_lock": {
					// is_lock takes the next token's Bool; if the key is absent it stays false, so
					// false cannot tell "not locked" apart from a missing key.
					this.is_lock = __reader.GetToken().Bool;
				}
				break;
			default:
				// Other keys go to the base Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PicturesRegistrationLockResponse : TALVORA.Http.Response
}
