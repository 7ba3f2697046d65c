/*
 * Parses the device-ID reply, which has no fields of its own. Every key read from the top-level
 * object goes straight to the base response's handler, so any values come only through the base
 * class.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Noah
{
	//! @brief 端末ID登録＆取得レスポンス [/RegistNoahId.do]
	public class RegistNoahIdResponse : TALVORA.Http.Response
	{
		public RegistNoahIdResponse(TALVORA.Common.Json.Reader __reader)
		{ 
			#region 簡易パース
			// A null reader yields a response with only the base defaults.
			if(__reader == null)
			{
				return;
			}

			while(true)
			{
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)/* '{' */
				{
					continue;
				}
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)/* '}' */
				{
					break;
				}
				string key = token.GetString();
				__parseResponse(key, __reader);
			}
			#endregion
		}
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) 
		{
			switch (__key)
			{
				default:
					base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
