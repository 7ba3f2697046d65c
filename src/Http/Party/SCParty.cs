/*
 * Holds one summoner's party set from a reply: the summoner number, a list of SCPartyData slots,
 * leader and gd flags, and a current index that picks one slot. Only the listed keys are parsed.
 * Any other key, including one named current, is skipped with SkipValue, so current keeps its
 * initial value unless code changes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class SCParty
	{
		/// <summary>
		/// Starts at 1, so until it is changed, currentDevils looks up the entry whose idx is 1.
		/// </summary>
		public int		current = 1;
		public int		summoner;
		public SCPartyData[]		data;
		public bool		is_leader;
		public bool		is_gd;

		/// <summary>
		/// Returns the devils of the first data entry whose idx equals current, or null if none
		/// matches. For example, with idx values 1 and 2 and current 2, it returns the second
		/// entry's devils. data must be non-null and free of null entries, because Array.Find
		/// rejects a null array and the lambda reads t.idx on each entry.
		/// </summary>
		public long[] currentDevils { get { SCPartyData res = Array.Find(data, t => t.idx == current); return (res == null) ? null : res.devils; } }

		public SCParty() {}

		public SCParty(Reader __reader)
		{
			if (__reader == null)
			{
				return ;
			}

			for(;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (token.type == Token.Type.ObjectEnd)
				{
					break ;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "summoner":
					summoner = __reader.GetToken().Int;
					break;
				case "data":
				{
					{
						Token token = __reader.GetToken();

			// data keeps null slots for JSON nulls, and it stays null if the key is missing or its
			// value is not an array.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCPartyData> list = new List<SCPartyData>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					
					if (token.type == Token.Type.Null)
					{
						list.Add(null);
					}
					else
					{
						list.Add(new SCPartyData(__reader));
					}
				}
					data = list.ToArray();
					break;
			}


					}
					break;
				}
				case "is_leader":
					is_leader = __reader.GetToken().Bool;
					break;
				case "is_gd":
					is_gd = __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}

	}
}
