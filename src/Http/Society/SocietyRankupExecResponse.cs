/*
 * Reads one JSON object into a response whose own field is current_rank. The constructor walks the
 * tokens, skipping ObjectBegin and stopping at ObjectEnd, and passes each key to __parseResponse.
 * That method reads the value itself or defers to the base handler.
 */
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Society
{
    public class SocietyRankupExecResponse : Response
    {
		public int current_rank;

		public SocietyRankupExecResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves current_rank at 0.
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
			if(__key != null)
			{
				if(__key == "current_rank")
				{
					this.current_rank = __reader.GetToken().Int;
				}
				else
				{
					base.__parseResponse(__key, __reader);
				}
			}
			else
			{
				base.__parseResponse(__key, __reader);
			}
		}
    }
}
