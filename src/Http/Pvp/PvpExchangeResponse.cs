/*
 * Parses the exchange reply: the constructor loops over top-level keys, and __parseResponse builds
 * item_list from an array of SCProductItem objects, reads pvp_coin as an int, and sends other keys
 * to the base Response.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Pvp
{

	public class PvpExchangeResponse : Response
	{
		public Peltevex.Http.Shop.SCProductItem[] item_list = null;
		public int pvp_coin = 0;

		public PvpExchangeResponse(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while (true)
			{
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (__t.type == Token.Type.ObjectEnd)
				{
					break;
				}

				__parseResponse(__t.GetString(), __reader);
			}
		}

		protected override void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "item_list":
			{
				// Only an ArrayBegin fills item_list; a null, an error token or any other value
				// leaves it null, and [] gives an empty array.
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ArrayEnd)
				{
					/* none */
				}
				else if (__t.type == Token.Type.Error)
				{
					/* none */
				}
				else if (__t.type == Token.Type.ArrayBegin)
				{
					List<Peltevex.Http.Shop.SCProductItem> __list = new List<Peltevex.Http.Shop.SCProductItem>();
					while (true)
					{
						__t = __reader.GetToken();
						if (__t.type == Token.Type.ArrayEnd)
						{
							break;
						}
						else if (__t.type == Token.Type.Error)
						{
							break;
						}
						else if (__t.type == Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							// The element's opening token was just consumed, so SCProductItem's
							// constructor starts at the first key and stops at that element's
							// ObjectEnd.
							__list.Add(new Peltevex.Http.Shop.SCProductItem(__reader));
						}
									}
					item_list = __list.ToArray();
				}
				break;
			}
			case "pvp_coin":
			{
				pvp_coin = __reader.GetToken().Int;
				break;
			}
			default:
			{
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
