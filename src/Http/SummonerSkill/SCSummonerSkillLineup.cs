/*
 * Holds one skill slot in a summoner's lineup: id, four flags, exist_up_skill and need_point. The
 * reader constructor hands each key to __parseResponse, which finds its case in a static key table
 * and reads one token. Values of keys not listed are skipped. SCSummoner.CanLearnSkill reads
 * is_learned and need_point from these entries.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.SummonerSkill
{
	public class SCSummonerSkillLineup
	{
			public int id;

			public bool is_awaken;

			public bool is_learned;

			public bool is_lock;

			public bool is_support;

			public bool exist_up_skill;

			public int need_point;

			/// <summary>
			/// Shared map from key name to switch case, built once when the first key is parsed.
			/// </summary>
			private static System.Collections.Generic.Dictionary<string, int> keyIndex;
			public SCSummonerSkillLineup()
			{
			}

			public SCSummonerSkillLineup(TALVORA.Common.Json.Reader __reader)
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
					keyIndex = new System.Collections.Generic.Dictionary<string, int>(6)
					{
						{
							"id",
							0
						},
						{
							"is_awaken",
							1
						},
						{
							"is_learned",
							2
						},
						{
							"is_lock",
							3
						},
						{
							"is_support",
							4
						},
						{
							"exist_up_skill",
							5
						},
						{
							"need_point",
							6
						}
					};
				}
				int num;
				if (__key != null && keyIndex.TryGetValue(key = __key, out num))
				{
					switch (num)
					{
					case 0:
						this.id = __reader.GetToken().Int;
						break;
					case 1:
						this.is_awaken = __reader.GetToken().Bool;
						break;
					case 2:
						this.is_learned = __reader.GetToken().Bool;
						break;
					case 3:
						this.is_lock = __reader.GetToken().Bool;
						break;
					case 4:
						this.is_support = __reader.GetToken().Bool;
						break;
					case 5:
						this.exist_up_skill = __reader.GetToken().Bool;
						break;
					case 6:
						// Compared against the summoner's skl_p; with need_point 4 and skl_p 4, an
						// unlearned slot counts as learnable.
						this.need_point = __reader.GetToken().Int;
						break;
					default:
						__reader.SkipValue();
						break;
					}
				}
				else
				{
					// Skipping the value keeps the reader positioned on the next key.
					__reader.SkipValue();
				}
			}
	}
}
