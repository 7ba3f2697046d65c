/*
 * Holds the ar_event_data object. id, title and is_place are each read from one token, and unknown
 * keys are skipped with SkipValue so that the reader lands on the next key.
 */
namespace Peltevex.Http.Load
{
	public class SCAREventData
	{
		public int id;
		public string title;
		/// <summary>
		/// Stays false when the reply has no is_place key.
		/// </summary>
		public bool is_place=false;

		/// <summary>
		/// The empty constructor leaves id 0, title null and is_place false.
		/// </summary>
		public SCAREventData()
		{
		}

		public SCAREventData(TALVORA.Common.Json.Reader __reader)
		{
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
				case "id": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					id = token.Int;
				} break;
				case "title": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					title = token.String;
				} break;
				case "is_place": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					is_place = token.Bool;
				} break;
				// Skipping the whole value keeps the key loop aligned even when the server adds
				// new keys.
				default: __reader.SkipValue(); break;
			}
		}
	}
}
