/*
 * Reads the reply into a DevilReviewInfoResponse, building devil with SCDevil from the "devil"
 * key. All other keys go to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewInfoResponse : TALVORA.Http.Response
  {
    public SCDevil devil;

    public DevilReviewInfoResponse(Reader __reader)
    {
			// With a null reader, devil stays null and nothing is parsed.
			if (__reader == null) return;

			while (true)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
				    continue;
				}
				if (token.type == Token.Type.ObjectEnd)
				{
				    break;
				}

        __parseResponse(token.GetString(), __reader);
			}
    }

    protected override void __parseResponse(string __key, Reader __reader)
    {
      switch (__key)
      {
        case "devil":
          devil = new SCDevil(__reader);
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
