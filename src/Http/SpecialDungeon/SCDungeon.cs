/*
 * Reads one dungeon entry on top of SCDataImage: start and end timestamps, is_new and is_open
 * flags, a nested SCDrop, an array of SCQuestSpecialDungeon quests, and limit title and
 * description strings. The constructor loop passes each key to __parseResponse. Keys found in the
 * static table are read here, and all others go to the SCDataImage handler.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.SpecialDungeon
{
    public class SCDungeon : SCDataImage
    {
        public SCDungeon()
        {
        }

    	public long start_ts;

    	public long end_ts;

    	public bool is_new;

    	public bool is_open;

    	public Peltevex.Http.Map.SCDrop drop;

    	public Peltevex.Http.Quest.SCQuestSpecialDungeon[] quests;

    	public string limit_title;

    	public string limit_desc;

		/// <summary>
		/// Filled on first use and shared by all SCDungeon instances; the numbers are the switch
		/// cases below.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, int> keyIndex;
		public SCDungeon(TALVORA.Common.Json.Reader __reader)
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
		
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			string key;
			if (keyIndex == null)
			{
				keyIndex = new System.Collections.Generic.Dictionary<string, int>(8)
				{
					{
						"start_ts",
						0
					},
					{
						"end_ts",
						1
					},
					{
						"is_new",
						2
					},
					{
						"is_open",
						3
					},
					{
						"drop",
						4
					},
					{
						"quests",
						5
					},
					{
						"limit_title",
						6
					},
					{
						"limit_desc",
						7
					}
				};
			}
			int num;
			if (__key != null && keyIndex.TryGetValue(key = __key, out num))
			{
				switch (num)
				{
				case 0:
					this.start_ts = __reader.GetToken().Long;
					break;
				case 1:
					this.end_ts = __reader.GetToken().Long;
					break;
				case 2:
					this.is_new = __reader.GetToken().Bool;
					break;
				case 3:
					this.is_open = __reader.GetToken().Bool;
					break;
				case 4:
					// The SCDrop constructor takes over the shared reader for the nested value.
					this.drop = new Peltevex.Http.Map.SCDrop(__reader);
					break;
				case 5:
					{					Token first = __reader.GetToken();
					// A value that does not start with ArrayBegin leaves quests null, while []
					// gives an empty array. A JSON null element is kept as a null entry, so
					// [{...},{...},null] gives three entries.
					if ((first.type != Token.Type.ArrayEnd) && (first.type != Token.Type.Invalid))
						{
							if (first.type == Token.Type.ArrayBegin)
							{
								System.Collections.Generic.List<Peltevex.Http.Quest.SCQuestSpecialDungeon> _list = new System.Collections.Generic.List<Peltevex.Http.Quest.SCQuestSpecialDungeon>();
								for (;;)
								{
									first = __reader.GetToken();
									if (first.type == Token.Type.ArrayEnd)
									{
										break;
									}
									if (first.type == Token.Type.Invalid)
									{
										break;
									}
									if (first.type == Token.Type.Null)
									{
										_list.Add(null);
									}
									else
									{
										_list.Add(new Peltevex.Http.Quest.SCQuestSpecialDungeon(__reader));
									}
								}
								this.quests = _list.ToArray();
							}					}
				break;
				}
				case 6:
					this.limit_title = __reader.GetToken().String;
					break;
				case 7:
					this.limit_desc = __reader.GetToken().String;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
				}
			}
			else
			{
				// Null and unknown keys are handed to the SCDataImage handler rather than skipped
				// here.
				base.__parseResponse(__key, __reader);
			}
		}

	}
}
