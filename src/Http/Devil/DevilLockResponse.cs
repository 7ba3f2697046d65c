/*
 * Parses the reply to DevilLock.do. The class declares no fields of its own, so every key passes
 * through the default branch to the base Response.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Devil
{
  public class DevilLockResponse : TALVORA.Http.Response
  {
    /// <summary>
    /// A null reader returns immediately; otherwise keys are read until the closing ObjectEnd.
    /// </summary>
    public DevilLockResponse(Reader __reader)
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
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
  }
}
