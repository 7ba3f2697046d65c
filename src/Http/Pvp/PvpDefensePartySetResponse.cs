/*
 * Parses a reply that has no keys of its own: the constructor walks the top-level keys, and
 * __parseResponse passes every one to the base Response.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Pvp
{
	public class PvpDefensePartySetResponse : Response
	{ 
		public 
		PvpDefensePartySetResponse(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			// The loop ends on ObjectEnd, so the whole top-level object is consumed.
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
			default:
			{
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
