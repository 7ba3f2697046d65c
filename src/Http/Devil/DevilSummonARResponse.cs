/*
 * Parses the reply to DevilSummonAR.do. It declares no fields of its own, so every key is handed
 * through the default branch to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilSummonARResponse : TALVORA.Http.Response
  {
    public DevilSummonARResponse(Reader __reader)
    {
			// A null reader returns without reading, and the response stays unfilled.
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
