/*
 * Parses the defense party reply. The constructor loops over top-level keys until ObjectEnd.
 * __parseResponse reads devil_max, builds the devils and summoners arrays element by element from
 * the shared reader, builds a nested SCParty, and hands other keys to the base Response.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Pvp
{

	public class PvpDefensePartyResponse : Response
	{
		public int devil_max = 0;
		public Peltevex.Http.Devil.SCDevil[] devils = null;
		public Peltevex.Http.Summoner.SCSummoner[] summoners = null;
		public Peltevex.Http.Party.SCParty party = null;

		public PvpDefensePartyResponse(Reader __reader)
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
			case "devil_max":
			{
				devil_max = __reader.GetToken().Int;
				break;
			}
			case "devils":
			{
				// The array is filled only when the value starts with ArrayBegin. A JSON null or
				// an error token leaves devils null, while [] yields a zero-length array.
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
					List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
					while (true)
					{
						// Each element token decides the entry: ArrayEnd or Error stops the loop,
						// and Null adds a null entry. Anything else, normally the element's
						// ObjectBegin, makes SCDevil read the rest of that object. For [{...},
						// null] the result has two entries, and the second is null.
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
							__list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
						}
									}
					devils = __list.ToArray();
				}
				break;
			}
			case "summoners":
			{
				// Summoners follow the same rules as devils.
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
					List<Peltevex.Http.Summoner.SCSummoner> __list = new List<Peltevex.Http.Summoner.SCSummoner>();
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
							__list.Add(new Peltevex.Http.Summoner.SCSummoner(__reader));
						}
									}
					summoners = __list.ToArray();
				}
				break;
			}
			case "party":
			{
				party = new Peltevex.Http.Party.SCParty(__reader);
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
