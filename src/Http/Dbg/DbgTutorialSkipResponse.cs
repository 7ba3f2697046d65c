/*
 * Reads the tutorial-skip reply; it declares no fields, so every key is passed to the base
 * Response parser.
 */
using System;

namespace Peltevex.Http
{
namespace Dbg
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgTutorialSkipResponse : TALVORA.Http.Response
	{
		public DbgTutorialSkipResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			// Runs until the object's closing token, handing each key to __parseResponse to
			// consume its value.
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
