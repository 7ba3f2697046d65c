/*
 * Holds a summoner's state read from JSON: id, uniq, level, experience values, an int array skl,
 * skl_p, the awaken flag and a lineup of SCSummonerSkillLineup entries. The reader constructor
 * passes keys to __parseResponse, which maps them through a static table to a switch and skips the
 * values of unknown keys. CanLearnSkill then compares skl_p with the lineup read here.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Summoner
{
	public class SCSummoner
	{
			public int id;

			public long uniq;

			public int level;

			public int exp;

			public int now_lv_exp;

			public int next_lv_exp;

			public int[] skl;

			public int skl_p;

			public bool is_awaken;

			public Peltevex.Http.SummonerSkill.SCSummonerSkillLineup[] lineup;

			/// <summary>
			/// Shared by all instances and built when the first key is parsed; maps key names to
			/// the switch case numbers.
			/// </summary>
			private static System.Collections.Generic.Dictionary<string, int> keyIndex;
			public SCSummoner()
			{
			}

			public SCSummoner(TALVORA.Common.Json.Reader __reader)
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
							"id",
							0
						},
						{
							"uniq",
							1
						},
						{
							"level",
							2
						},
						{
							"exp",
							3
						},
						{
							"now_lv_exp",
							4
						},
						{
							"next_lv_exp",
							5
						},
						{
							"skl",
							6
						},
						{
							"skl_p",
							7
						},
						{
							"is_awaken",
							8
						},
						{
							"lineup",
							9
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
						this.uniq = __reader.GetToken().Long;
						break;
					case 2:
						this.level = __reader.GetToken().Int;
						break;
					case 3:
						this.exp = __reader.GetToken().Int;
						break;
					case 4:
						this.now_lv_exp = __reader.GetToken().Int;
						break;
					case 5:
						this.next_lv_exp = __reader.GetToken().Int;
						break;
					case 6:
						{		                    Token first = __reader.GetToken();
						// skl is an array of plain numbers, and each token's Int is taken
						// directly, so [3, 5] gives {3, 5}. A value that is not an array leaves
						// skl null, and [] gives an empty array.
						if ((first.type != Token.Type.ArrayEnd) && (first.type != Token.Type.Invalid))
						{
							if (first.type == Token.Type.ArrayBegin)
							{
								System.Collections.Generic.List<int> _list = new System.Collections.Generic.List<int>();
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
									_list.Add(first.Int);
								}
								this.skl = _list.ToArray();
							}						}				break;
					}
					case 7:
						this.skl_p = __reader.GetToken().Int;
						break;
					case 8:
						this.is_awaken = __reader.GetToken().Bool;
						break;
					case 9:
					{
					Token first = __reader.GetToken();
					// Unlike skl, the lineup elements are objects. A JSON null keeps a null entry,
					// and every other element is read by the SCSummonerSkillLineup constructor
					// from the token after its consumed ObjectBegin.
					if ((first.type != Token.Type.ArrayEnd) && (first.type != Token.Type.Invalid))
					{
						if (first.type == Token.Type.ArrayBegin)
						{
							System.Collections.Generic.List<Peltevex.Http.SummonerSkill.SCSummonerSkillLineup> _list = new System.Collections.Generic.List<Peltevex.Http.SummonerSkill.SCSummonerSkillLineup>();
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
									_list.Add(new Peltevex.Http.SummonerSkill.SCSummonerSkillLineup(__reader));
								}
							}
							this.lineup = _list.ToArray();
						}
					}
				break;
				}			default:
						__reader.SkipValue();
						break;
					}
				}
				else
				{
					// A null or unknown key has its value skipped, so the next token read is the
					// next key.
					__reader.SkipValue();
				}
			}

			/// <summary>
			/// Returns true at the first entry that is not learned and whose need_point is at most
			/// skl_p. Example: with skl_p 5 and entries (learned, 2), (not learned, 6), (not
			/// learned, 4), it stops at the third entry and returns true; with skl_p 3 it returns
			/// false.
			/// </summary>
			public bool CanLearnSkill()
			{
				Peltevex.Http.SummonerSkill.SCSummonerSkillLineup[] array = this.lineup;
				// A lineup that is not set gives false. An entry that is null is dereferenced
				// without a check.
				if (array == null)
				{
					return false;
				}
				for (int i = 0; i < array.Length; i++)
				{
					Peltevex.Http.SummonerSkill.SCSummonerSkillLineup sCSummonerSkillLineup = array[i];
					if (!sCSummonerSkillLineup.is_learned && this.skl_p >= sCSummonerSkillLineup.need_point)
					{
						return true;
					}
				}
				return false;
			}


		}
}
