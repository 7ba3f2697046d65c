/*
 * Holds one in-game tutorial entry. The parameterless constructor leaves it empty; the other
 * constructor fills it key by key from a JSON reader.
 */
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class SCInGameTutorial
			{
				public int			id;
				public string		prfx;
				public bool		is_skip;
				public string		skip_title;
				public string		skip_desc;
				public SCInGameTutorial()
				{
				}

				public SCInGameTutorial(Json.Reader __reader)
				{
					if(__reader == null) return;
					while(true)
					{
						Json.Token __jtk = __reader.GetToken();
						if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
						if(__jtk.type == Json.Token.Type.ObjectEnd) break;
						// The loop ends only at the closing brace. The value of each key is read
						// by __parseResponse, which is virtual so that subclasses can handle more
						// keys.
						__parseResponse(__jtk.GetString(), __reader);
					}
				}
				
				protected virtual void __parseResponse(string __key, Json.Reader __reader)
				{
					switch (__key)
					{
						case "id":
							id = __reader.GetToken().Int;
							break;
						case "prfx":
							prfx = __reader.GetToken().String;
							break;
						case "is_skip":
							is_skip = __reader.GetToken().Bool;
							break;
						case "skip_title":
							skip_title = __reader.GetToken().String;
							break;
						case "skip_desc":
							skip_desc = __reader.GetToken().String;
							break;
						default:
							// The value of an unknown key is skipped so that the reader stays
							// aligned on the next key.
							__reader.SkipValue();
							break;
					}
				}
			}
		}
	}
}
