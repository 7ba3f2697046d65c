/*
 * Reads the LearnPointGetExec.do reply by walking the top-level JSON keys. get_point is taken as
 * an int, result_devil as an SCDevil, and every other key goes to the base class parser.
 */
namespace Peltevex.Http.Learn
{
	public class LearnPointGetExecResponse : TALVORA.Http.Response
	{
		public int get_point;
		public Peltevex.Http.Devil.SCDevil result_devil;

		public LearnPointGetExecResponse(TALVORA.Common.Json.Reader __reader)
		{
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
				case "get_point": {
					// The value is a single token; if the key is absent, get_point stays 0.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					get_point = token.Int;
				} break;
				case "result_devil": {
			result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
				} break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
