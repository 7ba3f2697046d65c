/*
 * Reads a ParkRanking reply object token by token and keeps its ranking array of SCUseDevil
 * entries; any key it does not know goes to the base Response parser.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Quest;

using TALVORA.Common.Json;

namespace Peltevex.Http.Park
{
	public class ParkRankingResponse : TALVORA.Http.Response
	{
		public SCUseDevil[]		ranking;

		/// <summary>
		/// A null reader leaves ranking null. Otherwise opening-brace tokens are skipped, the loop
		/// ends at the closing brace, and every other token is taken as a key whose value
		/// __parseResponse consumes.
		/// </summary>
		public ParkRankingResponse(Reader __reader)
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

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "ranking":
				{
					{
						Token token = __reader.GetToken();

			// ArrayEnd, Error or any other non-array token leaves ranking as it was. Inside the
			// array a JSON null becomes a null slot, so [{...},null] yields two entries, the
			// second null.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCUseDevil> list = new List<SCUseDevil>();

				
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
						list.Add(new SCUseDevil(__reader));
					}
				}
					ranking = list.ToArray();
					break;
			}


					}
					break;
				}
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
}
