/*
 * Parses a JSON object holding an end timestamp, a prize_continue array of SCPrize and a nested
 * SCProductItem. The constructor reads keys until the closing brace, and __parseResponse consumes
 * each value and skips keys it does not know.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{

	public class SCContinue
	{
		public long continue_end_ts = 0;
		public SCPrize[] prize_continue = null;
		public Peltevex.Http.Shop.SCProductItem pack_continue = null;

		public SCContinue()
		{

		}

		public
		SCContinue(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			// Opening braces are skipped, so this works whether or not the caller already consumed
			// the object's ObjectBegin.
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

		protected virtual void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "continue_end_ts":
			{
				continue_end_ts = __reader.GetToken().Long;
				break;
			}
			case "prize_continue":
			{
				Token __t = __reader.GetToken();
				// A JSON null or any other non-array value leaves prize_continue null. [] gives an
				// empty array, and a null element becomes a null entry.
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
					List<SCPrize> __list = new List<SCPrize>();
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
							__list.Add(new SCPrize(__reader));
						}
									}
					prize_continue = __list.ToArray();
				}
				break;
			}
			case "pack_continue":
			{
				pack_continue = new Peltevex.Http.Shop.SCProductItem(__reader);
				break;
			}
			default:
			{
				// SkipValue consumes the unknown value, so the next token read is the next key.
				__reader.SkipValue();
				break;
			}
			}
		}
	}
}
