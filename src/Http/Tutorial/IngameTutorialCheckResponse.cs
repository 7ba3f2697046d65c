/*
 * Reads a reply whose own field is an igt object of type SCInGameTutorial. The constructor loop
 * skips ObjectBegin, stops at ObjectEnd and passes each key to __parseResponse. That method builds
 * igt from the same reader and defers every other key, null included, to the Response base
 * handler.
 */
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Tutorial
{
    public class IngameTutorialCheckResponse : Response
    {
		public SCInGameTutorial igt;

		public IngameTutorialCheckResponse(TALVORA.Common.Json.Reader __reader)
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
			if(__key != null)
			{
				if(__key == "igt")
				{
					this.igt = new SCInGameTutorial(__reader);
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
