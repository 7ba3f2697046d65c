/*
 * Parses a JSON object with a name, a prize array of SCPrize, an end timestamp and a nested
 * SCContinue. The constructor loops over keys until ObjectEnd and __parseResponse reads each
 * value, so all nested parses share one reader position.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{

	public class SCDailyPrize
	{
		public string name = null;
		public SCPrize[] prize = null;
		public long term_end_ts = 0;
		public SCContinue continue_data = null;

		public SCDailyPrize()
		{

		}

		public
		SCDailyPrize(Reader __reader)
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

		protected virtual void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "name":
			{
				name = __reader.GetToken().String;
				break;
			}
			case "prize":
			{
				// Only an ArrayBegin fills prize; on an error token or any other value the field
				// keeps its null default.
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
					List<SCPrize> __list = new List<SCPrize>();
					while (true)
					{
						// Elements are read until ArrayEnd. An Error token also ends the loop and
						// keeps what was read so far. For example, [{...},null] yields two
						// entries, and the second is null.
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
					prize = __list.ToArray();
				}
				break;
			}
			case "term_end_ts":
			{
				term_end_ts = __reader.GetToken().Long;
				break;
			}
			case "continue_data":
			{
				continue_data = new SCContinue(__reader);
				break;
			}
			default:
			{
				__reader.SkipValue();
				break;
			}
			}
		}
	}
}
