/*
 * Holds one awaken info record read from JSON: int type and status, a desc string, numer and
 * denom, and dungeon and quest ids. The reader constructor walks the object and calls
 * __parseResponse for each key. That method finds the key's case in a static table and reads one
 * token of the matching type; keys not in the table are skipped.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Summoner
{
	public class SCSummonerAwakenInfo
	{
			public int type;

			public int status;

			public string desc;

			public int numer;

			public int denom;

			public int dungeon_id;

			public int quest_id;

			/// <summary>
			/// Created by the first __parseResponse call and then shared across all instances.
			/// </summary>
			private static System.Collections.Generic.Dictionary<string, int> keyIndex;
			public SCSummonerAwakenInfo()
			{
			}

			public SCSummonerAwakenInfo(TALVORA.Common.Json.Reader __reader)
			{
				// With a null reader every field keeps its default of 0 or null.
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
					keyIndex = new System.Collections.Generic.Dictionary<string, int>(7)
					{
						{
							"type",
							0
						},
						{
							"status",
							1
						},
						{
							"desc",
							2
						},
						{
							"numer",
							3
						},
						{
							"denom",
							4
						},
						{
							"dungeon_id",
							5
						},
						{
							"quest_id",
							6
						}
					};
				}
				int num;
				// Example: "denom" maps to 4 and reads an Int, while a key not in the table has
				// its value skipped.
				if (__key != null && keyIndex.TryGetValue(key = __key, out num))
				{
					switch (num)
					{
					case 0:
						this.type = __reader.GetToken().Int;
						break;
					case 1:
						this.status = __reader.GetToken().Int;
						break;
					case 2:
						this.desc = __reader.GetToken().String;
						break;
					case 3:
						this.numer = __reader.GetToken().Int;
						break;
					case 4:
						this.denom = __reader.GetToken().Int;
						break;
					case 5:
						this.dungeon_id = __reader.GetToken().Int;
						break;
					case 6:
						this.quest_id = __reader.GetToken().Int;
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
