/*
 * Reads the reply into a DevilHowToResponse, building howto from the "howto" key with
 * SCDevilHowTo. Any other key is forwarded to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilHowToResponse : TALVORA.Http.Response
  {
    public SCDevilHowTo howto;

    public DevilHowToResponse(Reader __reader)
    {
			// A null reader leaves howto null and skips all parsing.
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
        case "howto":
          howto = new SCDevilHowTo(__reader);
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
