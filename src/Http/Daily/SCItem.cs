/*
 * Parses one shop entry with uniq, price and is_bought fields on top of SCPrizeEx, whose parser
 * receives every other key.
 */
using System;

namespace Peltevex.Http
{
namespace Daily
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class SCItem : Peltevex.Http.Prize.SCPrizeEx
	{
		public int uniq;
		public int price;
		public bool is_bought;

		public SCItem()
		{
		}

		public SCItem( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			while( true)
			{
				Token __key = __reader.GetToken();
				// Skipping ObjectBegin lets the constructor work both when the caller has already
				// read the opening brace, as the items loop does, and when it has not.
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
			case "uniq":
				this.uniq = __reader.GetToken().Int;
				break;
			case "price":
				this.price = __reader.GetToken().Int;
				break;
			case "is_bought":
				this.is_bought = __reader.GetToken().Bool;
				break;
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
