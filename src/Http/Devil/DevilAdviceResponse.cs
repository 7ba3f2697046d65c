/*
 * Reads the JSON reply into a DevilAdviceResponse. The constructor walks the top-level keys and
 * hands each to __parseResponse, which fills advice from the "advice" key and passes any other key
 * to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilAdviceResponse : TALVORA.Http.Response
  {
    public SCDevilAdvice advice;

    public DevilAdviceResponse(Reader __reader)
    {
			// With a null reader the constructor returns at once, and advice stays null.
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
        case "advice":
          advice = new SCDevilAdvice(__reader);
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
