/*
 * Holds one picture entry read from a JSON object, with devil_id, type_flag and analyze each read
 * as an integer. The reader constructor reads tokens up to the closing brace and passes each key
 * to the virtual __parseResponse.
 */
using System;
namespace Peltevex.Http.Pictures
{
	/// <summary>API 応答の構造体</summary>
	public class SCPictureDevil
	{ 
		public int devil_id;	 // 魔王定義ID
		public int type_flag;	 // 魔王のタイプフラグ
		public int analyze;	 // 汎用リソース倉庫のリソースでの内容解析が行われた魔王、ならば1、そうでなければ0

		public SCPictureDevil()
		{
		}
		public SCPictureDevil(TALVORA.Common.Json.Reader __reader)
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

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "devil_id": {
					this.devil_id = __reader.GetToken().Int;
				}
				break;
			case "type_flag": {
					this.type_flag = __reader.GetToken().Int;
				}
				break;
			case "analyze": {
					this.analyze = __reader.GetToken().Int;
				}
				break;
			default:
				// Unknown keys have their value skipped, so the next token read is the next key.
				__reader.SkipValue();
				break;
			}
		}
	}
}
