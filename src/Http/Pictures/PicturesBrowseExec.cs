/*
 * Sends a devil_id and arche_type pair to PicturesBrowseExec.do and reads back two integer
 * counters, have_devil_num and cost_resource. Create builds the request, and construction runs
 * Setting, which fills the connection settings and registers the request with
 * TALVORA.Http.Manager. SetupField sends both ids as text, and Parse reads the reply into
 * PicturesBrowseExecResponse and copies res_code and msg onto the request.
 */
using System;
namespace Peltevex.Http.Pictures
{
	/// <summary>HTTP API 要求</summary>
	public class PicturesBrowseExecRequest : TALVORA.Http.Request
	{
		public int devil_id;	 // 魔王定義ID
		public int arche_type;	 // アーキタイプ
		private PicturesBrowseExecRequest()
		{
			this.Setting();
		}
		private PicturesBrowseExecRequest(int devil_id, int arche_type)
		{
			this.devil_id = devil_id;
			// Both ids are set before Setting, so the registered request already has them;
			// Create() with no arguments leaves both at 0, and 0 is still sent.
			this.arche_type = arche_type;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "PicturesBrowseExec.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new PicturesBrowseExecRequest</summary>
		public static PicturesBrowseExecRequest Create()
		{
			return new PicturesBrowseExecRequest();
		}

		/// <summary>new PicturesBrowseExecRequest</summary>
		public static PicturesBrowseExecRequest Create(int devil_id, int arche_type)
		{
			return new PicturesBrowseExecRequest(devil_id, arche_type);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("devil_id", this.devil_id.ToString());
			// arche_type is added after devil_id, each as decimal text from ToString.
			__hc.AddField("arche_type", this.arche_type.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			PicturesBrowseExecResponse response = new PicturesBrowseExecResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class PicturesBrowseExecRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class PicturesBrowseExecResponse : TALVORA.Http.Response
	{
		/// <summary>魔王の所持数（汎用リソース倉庫）</summary>
		public int have_devil_num;
		/// <summary>消費した汎用リソース倉庫のリソース数</summary>
		public int cost_resource;

		public PicturesBrowseExecResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves both counters at 0.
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
				// Each key goes to __parseResponse, which must read exactly its value so that the
				// next token here is again a key or the closing brace.
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "have_devil_num": {
					// Each counter is taken from the next token's Int; a missing key leaves 0,
					// which cannot be told apart from a reported zero.
					this.have_devil_num = __reader.GetToken().Int;
				}
				break;
			case "cost_resource": {
					this.cost_resource = __reader.GetToken().Int;
				}
				break;
			default:
				// Any other key, including the result code and message, is left to the base
				// Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class PicturesBrowseExecResponse : TALVORA.Http.Response
}
