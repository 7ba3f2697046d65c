/*
 * Holds one tip's title and msg strings read from JSON. Any other key is skipped with SkipValue,
 * so the reader ends on this object's ObjectEnd.
 */
namespace Peltevex.Http.Load
{
	public class SCTipsData
	{
		public string title;
		public string msg;

		public SCTipsData()
		{
		}

		public SCTipsData(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves both strings null. Otherwise the loop stops at the first
			// ObjectEnd, which closes this one object inside the data array.
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "title": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					title = token.String;
				} break;
				case "msg": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					msg = token.String;
				} break;
				default: __reader.SkipValue(); break;
			}
		}
	}
}
