/*
 * Parses one speak-type entry, a name and an id, from the JSON reader; unlike the response
 * classes, it has no base parser to fall back on.
 */
using System;

namespace Peltevex.Http
{
namespace Dbg
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class SCSpeakType
	{
		public string name;
		public int id;

		public SCSpeakType()
		{
		}

		public SCSpeakType( TALVORA.Common.Json.Reader __reader)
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
		protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key){
			case "name":
				this.name = __reader.GetToken().String;
				break;
			case "id":
				this.id = __reader.GetToken().Int;
				break;
				default:
					// The value of an unknown key is skipped, so the next GetToken returns the
					// following key.
					__reader.SkipValue();
					break;
			}
		}
	}
}
}
