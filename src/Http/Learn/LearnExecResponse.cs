/*
 * Reads the LearnExec.do reply by walking the top-level JSON object key by key. result_devil
 * becomes an SCDevil, and any other key goes to the base class parser.
 */
namespace Peltevex.Http.Learn
{
	public class LearnExecResponse : TALVORA.Http.Response
	{
		public Peltevex.Http.Devil.SCDevil result_devil;

		public LearnExecResponse(TALVORA.Common.Json.Reader __reader)
		{
			// With a null reader the object stays empty and result_devil stays null.
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "result_devil": {
			result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
				} break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
