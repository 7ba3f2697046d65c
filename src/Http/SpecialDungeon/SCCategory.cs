/*
 * Holds one category entry read from JSON: an int type, name, img and desc strings, is_new,
 * is_open and is_event flags, and an end_ts long. The reader constructor walks the object and
 * hands each key to __parseResponse. That method looks the key up in a static table shared by all
 * instances and reads the matching token; values of unknown keys are skipped.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.SpecialDungeon
{
	public class SCCategory
	{
			public int type;

			public string name;

			public string img;

			public string desc;

			public bool is_new;

			public bool is_open;

			public long end_ts;

			public bool is_event;

            public SCCategory()
            {
            }

			/// <summary>
			/// Built on the first __parseResponse call and reused afterwards; maps each JSON key to
			/// a case number in the switch below.
			/// </summary>
			private static System.Collections.Generic.Dictionary<string, int> keyIndex;
			public SCCategory(TALVORA.Common.Json.Reader __reader)
			{
				if(__reader == null) {
					return;
				}
				for (;;) {
					Token __token__ = __reader.GetToken();
					if (__token__.type == Token.Type.ObjectBegin) {
                    }
                    else
                    {
                        if (__token__.type == Token.Type.ObjectEnd) {
							break;
						}
						this.__parseResponse(__token__.GetString(), __reader);
                    }
				}
			}

			protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
			{
				string key;
				if (keyIndex == null)
				{
					keyIndex = new System.Collections.Generic.Dictionary<string, int>(9)
					{
						{
							"type",
							0
						},
						{
							"name",
							1
						},
						{
							"img",
							2
						},
						{
							"desc",
							3
						},
						{
							"is_new",
							4
						},
						{
							"is_open",
							5
						},
						{
							"end_ts",
							6
						},
						{
							"is_event",
							7
						}
					};
				}
				int num;
				// A null key, or one not in the table, has its value skipped with SkipValue so the
				// reader stays aligned on the next key. Example: "is_open" maps to 5 and reads a
				// Bool.
				if (__key != null && keyIndex.TryGetValue(key = __key, out num))
				{
					switch (num)
					{
					case 0:
						this.type = __reader.GetToken().Int;
						break;
					case 1:
						this.name = __reader.GetToken().String;
						break;
					case 2:
						this.img = __reader.GetToken().String;
						break;
					case 3:
						this.desc = __reader.GetToken().String;
						break;
					case 4:
						this.is_new = __reader.GetToken().Bool;
						break;
					case 5:
						this.is_open = __reader.GetToken().Bool;
						break;
					case 6:
						this.end_ts = __reader.GetToken().Long;
						break;
					case 7:
						this.is_event = __reader.GetToken().Bool;
						break;
					default:
						__reader.SkipValue();
						break;
					}
				}
				else
				{
					__reader.SkipValue();
				}
			}
	}
}
