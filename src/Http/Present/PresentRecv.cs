/*
 * Sends a set of present uniq ids together with type, part and series_id to PresentRecv.do, and
 * reads back the updated present list, the list of prizes received and a failure flag. Create
 * builds the request, and construction runs Setting, which fills the server, user agent, key and
 * timeout and registers the request with TALVORA.Http.Manager. SetupField writes one uniq_id field
 * per array element and then the three integers. Parse reads the reply into PresentRecvResponse
 * and copies res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Prize;
namespace Peltevex.Http.Present
{
	/// <summary>HTTP API 要求</summary>
	public class PresentRecvRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// The array is held by reference, so changes the caller makes to it later are seen when
		/// SetupField runs.
		/// </summary>
		public long[] uniq_id;	 // ユニークなID
		public int type;	 // プレゼントの種類
		public int part;	 // 報酬データインデックス
		public int series_id;	 // ログインボーナスのシリーズ定義ID
		private PresentRecvRequest()
		{
			this.Setting();
		}
		private PresentRecvRequest(long[] uniq_id, int type, int part, int series_id)
		{
			// All four values are stored before Setting registers the request; Create() with no
			// arguments leaves uniq_id null and the integers at 0.
			this.uniq_id = uniq_id;
			this.type = type;
			this.part = part;
			this.series_id = series_id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "PresentRecv.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PresentRecvRequest</summary>
		public static PresentRecvRequest Create()
		{
			return new PresentRecvRequest();
		}

		/// <summary>new PresentRecvRequest</summary>
		public static PresentRecvRequest Create(long[] uniq_id, int type, int part, int series_id)
		{
			return new PresentRecvRequest(uniq_id, type, part, series_id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// A null array sends no uniq_id field, and an empty one sends none either; each
			// element is added under the same name, so {5, 9} gives uniq_id=5 and uniq_id=9, in
			// array order.
			if (this.uniq_id != null)
			{
				for (int i=0; i < this.uniq_id.Length; i++)
				{
					__hc.AddField("uniq_id", this.uniq_id[i].ToString());
				}
			}
			// type, part and series_id are sent on every call, even when they are 0.
			__hc.AddField("type", this.type.ToString());
			__hc.AddField("part", this.part.ToString());
			__hc.AddField("series_id", this.series_id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PresentRecvResponse response = new PresentRecvResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PresentRecvRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PresentRecvResponse : TALVORA.Http.Response
	{
		/// <summary>プレゼント リスト</summary>
		public Peltevex.Http.Present.SCPresent[] present_list;
		/// <summary>受け取った報酬リスト</summary>
		public Peltevex.Http.Prize.SCPrizeEx[] rec_list;
		/// <summary>受け取りに失敗したかどうか</summary>
		public bool is_receive_failed;

		public PresentRecvResponse(TALVORA.Common.Json.Reader __reader)
		{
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
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "present_list": {
					// If present_list is not an array start, the switch is left and the field
					// stays null; [] gives a zero-length array.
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
						tk = __reader.GetToken();
						if (tk.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						{
							break;
						}
						if (tk.type == TALVORA.Common.Json.Token.Type.None)
						{
							break;
						}
						// Null entries become null slots in present_list.
						if (tk.type == TALVORA.Common.Json.Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							__list.Add(new Peltevex.Http.Present.SCPresent(__reader));
						}
					}
					this.present_list = __list.ToArray();
				}
				break;
			case "rec_list": {
					// rec_list follows the same rules: a non-array value leaves it null, [] gives
					// an empty array, and ArrayEnd or None ends the loop.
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
					List<Peltevex.Http.Prize.SCPrizeEx> __list = new List<Peltevex.Http.Prize.SCPrizeEx>();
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
						if (tk.type == TALVORA.Common.Json.Token.Type.Null)
						{
							// A null prize entry is kept as a null slot, so [{...}, null] gives
							// two elements.
							__list.Add(null);
						}
						else
						{
							// This loop has already consumed the element's opening brace when
							// SCPrizeEx receives the reader.
							__list.Add(new Peltevex.Http.Prize.SCPrizeEx(__reader));
						}
					}
					this.rec_list = __list.ToArray();
				}
				break;
			case "is_receive_failed": {
					// is_receive_failed takes the next token's Bool and stays false if the key is
					// absent.
					this.is_receive_failed = __reader.GetToken().Bool;
				}
				break;
			default:
				// Other keys, such as the result code and message, are handled by the base
				// Response.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PresentRecvResponse : TALVORA.Http.Response
}
