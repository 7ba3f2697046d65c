/*
 * Parses a PartySet reply that defines no fields of its own; every key passes through the default
 * case to the base Response parser.
 */
using System;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class PartySetResponse : TALVORA.Http.Response
	{
		public PartySetResponse(Reader __reader)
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
		/// With only a default case, the reply adds nothing beyond what the base class reads.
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
