/*
 * Reads the reply into a DevilCardCapacityUpExecResponse, filling capacity_up from the
 * "capacity_up" key through SCCapacityUp. Every other key goes to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilCardCapacityUpExecResponse : TALVORA.Http.Response
  {
    public SCCapacityUp capacity_up;

    public DevilCardCapacityUpExecResponse(Reader __reader)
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

        // Any token that is neither ObjectBegin nor ObjectEnd is treated as a key. __parseResponse
        // must consume that key's value, so that the next token read here is the next key.
        __parseResponse(token.GetString(), __reader);
			}
    }

    protected override void __parseResponse(string __key, Reader __reader)
    {
      switch (__key)
      {
        case "capacity_up":
          capacity_up = new SCCapacityUp(__reader);
          break;
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
