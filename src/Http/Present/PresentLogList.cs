/*
 * Calls PresentLogList.do with no request fields and reads back one SCPresent array,
 * present_log_list. Create builds the request, and construction runs Setting, which fills the
 * connection settings and registers the request with TALVORA.Http.Manager. Parse runs
 * PresentLogListResponse over the reply and copies res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
namespace Peltevex.Http.Present
{
	/// <summary>HTTP API 要求</summary>
	public class PresentLogListRequest : TALVORA.Http.Request
	{
		private PresentLogListRequest()
		{
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "PresentLogList.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PresentLogListRequest</summary>
		public static PresentLogListRequest Create()
		{
			return new PresentLogListRequest();
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			// Parse keeps no state of its own beyond ResCode and ErrMsg; the returned response
			// holds the parsed data.
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PresentLogListResponse response = new PresentLogListResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PresentLogListRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PresentLogListResponse : TALVORA.Http.Response
	{
		/// <summary>プレゼント リスト</summary>
		public Peltevex.Http.Present.SCPresent[] present_log_list;

		public PresentLogListResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				// Tokens are read until the closing brace, and every token other than a brace is
				// dispatched as a key.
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
			case "present_log_list": {
					// A value that is not an array start, including null, leaves present_log_list
					// null; an empty array gives zero length.
					TALVORA.Common.Json.Token tk = __reader.GetToken();
					if (tk.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					if (tk.type == TALVORA.Common.Json.Token.Type.None)
					{
						break;
					}
					if (tk.type != TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						break;
					}
					List<Peltevex.Http.Present.SCPresent> __list = new List<Peltevex.Http.Present.SCPresent>();
					while(true)
					{
						// The loop stops on ArrayEnd or None, keeping what it has read so far.
						tk = __reader.GetToken();
						if (tk.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						{
							break;
						}
						if (tk.type == TALVORA.Common.Json.Token.Type.None)
						{
							break;
						}
						// Null entries stay in the array as null slots.
						if (tk.type == TALVORA.Common.Json.Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							__list.Add(new Peltevex.Http.Present.SCPresent(__reader));
						}
					}
					// The list is turned into an array only after the loop, so a partly read list
					// is still stored when None ends it early.
					this.present_log_list = __list.ToArray();
				}
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PresentLogListResponse : TALVORA.Http.Response
}
