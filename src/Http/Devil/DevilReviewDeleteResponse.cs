/*
 * Parses the reply to DevilReviewDelete.do. Having no fields of its own, it sends every key
 * through the default branch to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilReviewDeleteResponse : TALVORA.Http.Response
  {
    public DevilReviewDeleteResponse(Reader __reader)
    {
			// A null reader returns at once and leaves the response unfilled.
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
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
