/*
 * Calls Pictures.do with no request fields and parses a reply with an SCPictureDevil array, three
 * integer counters and an SCInGameTutorial object. Create builds the request, and its constructor
 * registers it with TALVORA.Http.Manager through Setting. Parse hands the reply to
 * PicturesResponse, whose constructor sends each key to __parseResponse, and then copies res_code
 * and msg onto the request.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Tutorial;
namespace Peltevex.Http.Pictures
{
	/// <summary>HTTP API 要求</summary>
	public class PicturesRequest : TALVORA.Http.Request
	{
		private PicturesRequest()
		{
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "Pictures.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PicturesRequest</summary>
		public static PicturesRequest Create()
		{
			return new PicturesRequest();
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			// The reader is created over the whole reply text and passed on to the response
			// constructor, which consumes it.
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PicturesResponse response = new PicturesResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PicturesRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PicturesResponse : TALVORA.Http.Response
	{
		/// <summary>図鑑データ（魔）</summary>
		public Peltevex.Http.Pictures.SCPictureDevil[] pictures_devil_data;
		/// <summary>魔王の所持最大数（汎用リソース倉庫の限界数）</summary>
		public int limit_devil_num;
		/// <summary>魔王の所持数（汎用リソース倉庫）</summary>
		public int have_devil_num;
		/// <summary>消費した汎用リソース倉庫のリソース数</summary>
		public int cost_resource;
		/// <summary>イン・ゲーム チュートリアル</summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		public PicturesResponse(TALVORA.Common.Json.Reader __reader)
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
			case "pictures_devil_data": {
					// Only an array start leads into the loop; ArrayEnd, None, null or a scalar
					// leave pictures_devil_data null, so a missing list differs from an empty one,
					// which becomes a zero-length array.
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
					List<Peltevex.Http.Pictures.SCPictureDevil> __list = new List<Peltevex.Http.Pictures.SCPictureDevil>();
					while(true)
					{
						// A None token ends the loop the same way ArrayEnd does, and the entries
						// read so far are still stored.
						tk = __reader.GetToken();
						if (tk.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						{
							break;
						}
						if (tk.type == TALVORA.Common.Json.Token.Type.None)
						{
							break;
						}
						// A null entry becomes a null slot in the array, so code that reads the
						// array must check each element.
						if (tk.type == TALVORA.Common.Json.Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							// The element's opening brace is already consumed here;
							// SCPictureDevil's constructor simply starts on the first key and
							// reads up to the closing brace.
							__list.Add(new Peltevex.Http.Pictures.SCPictureDevil(__reader));
						}
					}
					this.pictures_devil_data = __list.ToArray();
				}
				break;
			case "limit_devil_num": {
					// Counters read one token's Int; a missing key leaves 0, so an absent counter
					// looks the same as a zero.
					this.limit_devil_num = __reader.GetToken().Int;
				}
				break;
			case "have_devil_num": {
					this.have_devil_num = __reader.GetToken().Int;
				}
				break;
			case "cost_resource": {
					this.cost_resource = __reader.GetToken().Int;
				}
				break;
			case "igt": {
					// igt stays null if the key is absent.
					this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				}
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PicturesResponse : TALVORA.Http.Response
}
