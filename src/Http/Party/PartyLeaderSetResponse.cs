/*
 * Parses a PartyLeaderSet reply that defines no fields of its own; the constructor walks the
 * object and passes every key to the base Response parser.
 */
using System;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class PartyLeaderSetResponse : TALVORA.Http.Response
	{
		public PartyLeaderSetResponse(Reader __reader)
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

		/// <summary>
		/// Only the default case exists, so all values are read or skipped by the base class.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
}
