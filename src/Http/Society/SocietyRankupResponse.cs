/*
 * Reads one JSON object holding total_fame, current_rank and a rank_data array of SCSocietyRankup
 * entries. The constructor loop feeds each key to __parseResponse. It reads the scalars directly,
 * builds the array element by element and sends other keys to the base handler.
 */
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Society
{
    public class SocietyRankupResponse : Response
    {
		public int total_fame;

		public int current_rank;

		public SCSocietyRankup[] rank_data;

		public SocietyRankupResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			for (;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
				}
				else
				{
					if (token.type == Token.Type.ObjectEnd)
					{
						break;
					}
					this.__parseResponse(token.GetString(), __reader);
				}
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			if (__key != null)
			{
				if (__key == "total_fame")
				{
					this.total_fame = __reader.GetToken().Int;
					return;
				}
				if (__key == "current_rank")
				{
					this.current_rank = __reader.GetToken().Int;
					return;
				}
				if (!(__key == "rank_data"))
				{
					base.__parseResponse(__key, __reader);
					return;
				}
				// If the value opens with anything but ArrayBegin, rank_data stays null; an empty
				// array [] gives a zero-length array instead.
				Token token = __reader.GetToken();
				if ((token.type != Token.Type.ArrayEnd) && (token.type != Token.Type.Invalid))
				{
					if (token.type == Token.Type.ArrayBegin)
					{
						System.Collections.Generic.List<SCSocietyRankup> list = new System.Collections.Generic.List<SCSocietyRankup>();
						for (;;)
						{
							token = __reader.GetToken();
							if (token.type == Token.Type.ArrayEnd)
							{
								break;
							}
							if (token.type == Token.Type.Invalid)
							{
								break;
							}
							// A JSON null element keeps its slot as a null entry, so [{...}, null]
							// yields two entries with the second null. Each element constructor
							// starts after its already consumed ObjectBegin token, which its own
							// loop would ignore anyway.
							if (token.type == Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCSocietyRankup(__reader));
							}
						}
						this.rank_data = list.ToArray();
						return;
					}
				}
			}
			else
			{
				base.__parseResponse(__key, __reader);
			}
		}
    }
}
