/*
 * Reads the reply into a DevilDescriptionResponse, whose desc comes from the "desc" key. All other
 * keys go to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilDescriptionResponse : TALVORA.Http.Response
  {
    public string desc;

    public DevilDescriptionResponse(Reader __reader)
    {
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
        case "desc":
          // The value is the String of the single token after the key. If the key is absent, desc
          // stays null.
          desc = __reader.GetToken().String;
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
