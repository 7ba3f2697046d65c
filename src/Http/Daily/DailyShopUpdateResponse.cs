/*
 * Reads a DailyShopUpdate reply into an SCItem array and an update_ts value, passing any other key
 * to the base Response parser.
 */
using System;

namespace Peltevex.Http
{
namespace Daily
{
	using System;
	using System.Collections.Generic;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DailyShopUpdateResponse : TALVORA.Http.Response
	{
		public SCItem[] items;
		public long update_ts;

		public DailyShopUpdateResponse( TALVORA.Common.Json.Reader __reader)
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
			case "items":
				{
					// If the first token is ArrayEnd, Invalid or anything but ArrayBegin, items
					// stays null; an empty array ([]) gives a zero-length array instead.
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<SCItem> __list_items = new List<SCItem>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							// A JSON null element is kept as a null entry, so [null,{...}] gives
							// two entries; otherwise the loop has already read the object's
							// opening token and SCItem reads its keys.
							if( __token.type == Token.Type.Null)
								__list_items.Add( null);
							else
								__list_items.Add( new SCItem( __reader));
						}
						this.items = __list_items.ToArray();
					}
				}
				break;
			case "update_ts":
				this.update_ts = __reader.GetToken().Long;
				break;
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
