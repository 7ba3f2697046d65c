/*
 * Parses the briefing reply: the constructor walks the top-level keys, and __parseResponse builds
 * an SCOpponent, an SCLog and an SCRival from their nested objects, each read from the same
 * reader.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Pvp
{
	public class PvpBriefingResponse : Response
	{
		public SCOpponent opponent = null;
		public SCLog log = null;
		public SCRival rival = null;

		public PvpBriefingResponse(Reader __reader)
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
			case "opponent":
			{
				opponent = new SCOpponent(__reader);
				break;
			}
			case "log":
			{
				log = new SCLog(__reader);
				break;
			}
			case "rival":
			{
				rival = new SCRival(__reader);
				break;
			}
			default:
			{
				// Keys not handled here go to the base Response parser.
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
