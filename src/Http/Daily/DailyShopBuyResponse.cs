/*
 * Reads a DailyShopBuy reply from the JSON reader; no keys are handled here, so every key goes to
 * the base Response parser.
 */
using System;

namespace Peltevex.Http
{
namespace Daily
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DailyShopBuyResponse : TALVORA.Http.Response
	{
		public DailyShopBuyResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			// Skips the opening brace, stops at the closing one and treats every other token as a
			// key whose value __parseResponse consumes.
			while( true)
			{
				Token __key = __reader.GetToken();
				if( __key.type == Token.Type.ObjectBegin)
					continue;
				if( __key.type == Token.Type.ObjectEnd)
					break;
				__parseResponse( __key.GetString(), __reader);
			}

		}
		protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key){
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
