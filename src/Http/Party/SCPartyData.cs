/*
 * Holds one party slot: its idx, which SCParty.current is matched against, and the ids of its
 * devils as longs. Unknown keys are skipped with SkipValue because the class has no base parser.
 */
using System;
using System.Collections.Generic;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class SCPartyData
	{
		public int		idx;
		public long[]		devils;

		public SCPartyData() {}

		public SCPartyData(Reader __reader)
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
				case "idx":
					idx = __reader.GetToken().Int;
					break;
				case "devils":
				{
					{
						Token token = __reader.GetToken();

			// Elements are read straight as Long with no Null check, so [101,102] gives {101,102}.
			// ArrayEnd or Error ends the list. A missing key leaves devils null, and
			// SCParty.currentDevils then returns that null as is.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<long> list = new List<long>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					list.Add(token.Long);
				}
					devils = list.ToArray();
					break;
			}


					}
					break;
				}
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
