/*
 * Reads the user-search reply; no keys are handled here, so all of them go to the base Response
 * parser and this class stores no search data of its own.
 */
using System;

namespace Peltevex.Http
{
namespace Dbg
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgUserSearchResponse : TALVORA.Http.Response
	{
		public DbgUserSearchResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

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
