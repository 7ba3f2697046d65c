/*
 * Holds one entry of the devils list: four strings read from JSON, with any other key skipped so
 * that the next token is again a key. The texture field is not read from JSON and stays null
 * unless other code sets it.
 */
namespace Peltevex.Http.Load
{
	public class SCDevil
	{
		public string name;
		public string race;
		public string desc;
		public string img;
		public UnityEngine.Texture2D texture;

		public SCDevil()
		{
		}

		public SCDevil(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves every field null. Skipping ObjectBegin lets this run both
			// inside an array, where the brace is already read, and directly on a value.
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
				case "name": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					name = token.String;
				} break;
				case "race": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					race = token.String;
				} break;
				case "desc": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					desc = token.String;
				} break;
				case "img": {
					TALVORA.Common.Json.Token token = __reader.GetToken();
					img = token.String;
				} break;
				// Any other key's value is skipped whole.
				default: __reader.SkipValue(); break;
			}
		}
	}
}
