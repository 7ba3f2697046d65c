/*
 * Sends one uniq value to SummonerAwakenInfo.do and turns the JSON reply into a
 * SummonerAwakenInfoResponse holding a list and a string. The constructors are private, so a
 * request is built only through Create; construction fills the fields and then runs Setting, which
 * picks the "sim" server and user agent, sets the account key and a timeout of 5, turns
 * IsPostMethod off and registers the request with TALVORA.Http.Manager. Parse wraps the reply text
 * in a Json.Reader, lets the response constructor consume it key by key, then copies the
 * response's result code and message onto the request.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Summoner;
namespace Peltevex.Http.Party
{
	/// <summary>HTTP API 要求</summary>
	public class SummonerAwakenInfoRequest : TALVORA.Http.Request
	{
		public long uniq;	 // ユニークなID
		private SummonerAwakenInfoRequest()
		{
			this.Setting();
		}
		private SummonerAwakenInfoRequest(long uniq)
		{
			// uniq is assigned before Setting, so the object handed to Manager.Add already carries
			// it; Create() with no argument leaves uniq at 0, and SetupField then sends "0".
			this.uniq = uniq;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "SummonerAwakenInfo.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new SummonerAwakenInfoRequest</summary>
		public static SummonerAwakenInfoRequest Create()
		{
			return new SummonerAwakenInfoRequest();
		}

		/// <summary>new SummonerAwakenInfoRequest</summary>
		public static SummonerAwakenInfoRequest Create(long uniq)
		{
			return new SummonerAwakenInfoRequest(uniq);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("uniq", this.uniq.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			SummonerAwakenInfoResponse response = new SummonerAwakenInfoResponse(reader);
			// No case in the response sets res_code or msg, so these values come from the
			// inherited Response fields.
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class SummonerAwakenInfoRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class SummonerAwakenInfoResponse : TALVORA.Http.Response
	{
		/// <summary>覚醒情報リスト</summary>
		public Peltevex.Http.Summoner.SCSummonerAwakenInfo[] awaken_list;
		/// <summary>自分に与えられた覚醒値</summary>
		public string effect;

		public SummonerAwakenInfoResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			// Reads tokens until the closing brace: an opening brace is skipped, and any other
			// token is taken as a key whose value __parseResponse has to consume.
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
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "awaken_list": {
					TALVORA.Common.Json.Token tk = __reader.GetToken();
					// A JSON null or any other non-array value breaks out of the switch and leaves
					// awaken_list null, while [] yields a zero-length array, so callers must check
					// for both.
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
					List<Peltevex.Http.Summoner.SCSummonerAwakenInfo> __list = new List<Peltevex.Http.Summoner.SCSummonerAwakenInfo>();
					while(true)
					{
						tk = __reader.GetToken();
						if (tk.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						{
							break;
						}
						if (tk.type == TALVORA.Common.Json.Token.Type.None)
						{
							break;
						}
						// Null entries are kept, so [{...}, null] becomes a two-element array
						// whose second slot is null.
						if (tk.type == TALVORA.Common.Json.Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							// This loop has already consumed the element's opening brace when
							// SCSummonerAwakenInfo receives the reader.
							__list.Add(new Peltevex.Http.Summoner.SCSummonerAwakenInfo(__reader));
						}
					}
					this.awaken_list = __list.ToArray();
				}
				break;
			case "effect": {
					this.effect = __reader.GetToken().String;
				}
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class SummonerAwakenInfoResponse : TALVORA.Http.Response
}
