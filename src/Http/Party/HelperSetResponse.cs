/*
 * Parses a HelperSet reply that adds no fields of its own: the constructor walks the object, and
 * every key goes through the default case to the base Response parser.
 */
using System;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class HelperSetResponse : TALVORA.Http.Response
	{
		public HelperSetResponse(Reader __reader)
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
		/// The switch has only a default case; a new reply field needs both a case here and a
		/// matching field.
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
