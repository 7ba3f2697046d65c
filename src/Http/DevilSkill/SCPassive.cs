/*
 * Gathers the passive effects parsed from one JSON object: typed sub-objects, the resist, boost,
 * avoid and other arrays, and the per-level entries in skl_levels. The reader constructor passes
 * each key to __parseResponse, which either builds a child object on the same reader or walks an
 * array and creates one element per object. After parsing, the getters read the stored data.
 * Several scale a percentage by 0.01, GetOtherValue searches the other list by type, and the level
 * description methods resolve aff_skill_id through Context.FindDevilSkill.
 */
using System;
using System.Collections.Generic;
using Peltevex.Common;

namespace Peltevex.Http.DevilSkill
{
	public class SCPassive {
		/// <summary>
		/// Array fields stay null until their key is parsed, and null entries inside them mirror
		/// JSON nulls.
		/// </summary>
		public SCPsvResist[] resist;
		public SCPsvBoost[] boost;
		public SCPsvUp up;
		public SCPsvRateUp rate_up;
		public SCPsvDamage damage;
		public SCPsvAvoid[] avoid;
		public SCPsvCond cond;
		public SCPsvGD gd;
		public SCPsvPenetResist penet_resist;
		public SCPsvPressBreakBonus press_break_bonus;
		public SCPsvAlivePnt alive_pnt;
		public SCPsvDuringState during_state;
		public SCSkillLevelPassive[] skl_levels;
		public SCPsvOther[] other;

		public SCPassive() {
		}

		public SCPassive(TALVORA.Common.Json.Reader __reader) {
			if(__reader == null) return;
			while (true)
			{
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
					continue;
				if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
					break;
				String __key = __t.GetString();
				__parseResponse(__key, __reader);
			}
		}

		protected virtual void __parseResponse(String __key, TALVORA.Common.Json.Reader __reader) {
			switch (__key)
			{
				case "resist":
				{
					// Array values follow one pattern across resist, boost, avoid, skl_levels and
					// other. An ArrayEnd or None first leaves the field null, and any other
					// non-array token is consumed and ignored. "[]" gives an empty array, and a
					// JSON null element becomes a null entry so positions match the JSON.
					TALVORA.Common.Json.Token __token = __reader.GetToken();
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.None)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						System.Collections.Generic.List<SCPsvResist> __list = new System.Collections.Generic.List<SCPsvResist>();
						while (true)
						{
							__token = __reader.GetToken();
							if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if(__token.type == TALVORA.Common.Json.Token.Type.None)
								break;
							if (__token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								__list.Add(null);
								continue;
							}
						    // The element's ObjectBegin is already consumed, so the child
						    // constructor starts at its first key. It returns after its ObjectEnd,
						    // which leaves the reader on the next element.
						    __list.Add(new SCPsvResist(__reader));
						}
						resist=__list.ToArray();
					}
					break;
				}
				case "boost":
				{
					TALVORA.Common.Json.Token __token = __reader.GetToken();
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.None)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						System.Collections.Generic.List<SCPsvBoost> __list = new System.Collections.Generic.List<SCPsvBoost>();
						while (true)
						{
							__token = __reader.GetToken();
							if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if(__token.type == TALVORA.Common.Json.Token.Type.None)
								break;
							if (__token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								__list.Add(null);
								continue;
							}
						    __list.Add(new SCPsvBoost(__reader));
						}
						boost=__list.ToArray();
					}
					break;
				}
				case "up":
				    // Single objects are parsed in place by the child's reader constructor, which
				    // consumes tokens up to and including that object's ObjectEnd.
				    up = new SCPsvUp(__reader);
					break;
				case "rate_up":
				    rate_up = new SCPsvRateUp(__reader);
					break;
				case "damage":
				    damage = new SCPsvDamage(__reader);
					break;
				case "avoid":
				{
					TALVORA.Common.Json.Token __token = __reader.GetToken();
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.None)
						break;
					if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						System.Collections.Generic.List<SCPsvAvoid> __list = new System.Collections.Generic.List<SCPsvAvoid>();
						while (true)
						{
							__token = __reader.GetToken();
							if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								break;
							if(__token.type == TALVORA.Common.Json.Token.Type.None)
								break;
							if (__token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								__list.Add(null);
								continue;
							}
						    __list.Add(new SCPsvAvoid(__reader));
						}
						avoid=__list.ToArray();
					}
					break;
				}
				case "cond":
				    cond = new SCPsvCond(__reader);
					break;
				case "gd":
				    gd = new SCPsvGD(__reader);
					break;
				case "penet_resist":
				    penet_resist = new SCPsvPenetResist(__reader);
					break;
				case "press_break_bonus":
				    press_break_bonus = new SCPsvPressBreakBonus(__reader);
					break;
				case "alive_pnt":
				    alive_pnt = new SCPsvAlivePnt(__reader);
					break;
				case "during_state":
				    during_state = new SCPsvDuringState(__reader);
					break;
				case "skl_levels":
			    {
				    TALVORA.Common.Json.Token __token = __reader.GetToken();
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.None)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
				    {
					    System.Collections.Generic.List<SCSkillLevelPassive> __list = new System.Collections.Generic.List<SCSkillLevelPassive>();
					    while (true)
					    {
						    __token = __reader.GetToken();
						    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							    break;
						    if(__token.type == TALVORA.Common.Json.Token.Type.None)
							    break;
						    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
						    {
							    __list.Add(null);
							    continue;
						    }
					        __list.Add(new SCSkillLevelPassive(__reader));
					    }
					    // A repeated key replaces the earlier array.
					    skl_levels=__list.ToArray();
				    }
				    break;
			    }
				case "other":
			    {
				    TALVORA.Common.Json.Token __token = __reader.GetToken();
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.None)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
				    {
					    System.Collections.Generic.List<SCPsvOther> __list = new System.Collections.Generic.List<SCPsvOther>();
					    while (true)
					    {
						    __token = __reader.GetToken();
						    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							    break;
						    if(__token.type == TALVORA.Common.Json.Token.Type.None)
							    break;
						    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
						    {
							    __list.Add(null);
							    continue;
						    }
						    __list.Add(new SCPsvOther(__reader));
					    }
					    other=__list.ToArray();
				    }
				    break;
			    }
				default:
					__reader.SkipValue();
					break;
			}
		}

		/// <summary>
		/// Returns the value of the first non-null entry in other whose type matches, or 0 when
		/// other is null or nothing matches. For example, other = [null, {type 15, value 20}, {type
		/// 15, value 40}] gives 20, since Array.Find stops at the first match.
		/// </summary>
		public float GetOtherValue(int type)
		{
			if (this.other == null) return 0;

			SCPsvOther des = Array.Find(this.other, (SCPsvOther elm) => elm != null && elm.type == type);
			if (des == null) return 0;

			return des.value;
		}

		public float GetOtherFloat(int type) {
			return GetOtherValue(type);
		}

		/// <summary>
		/// The cast truncates toward zero, so a value of 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		public int GetOtherInt(int type) {
			return (int)GetOtherValue(type);
		}

		/// <summary>
		/// Any non-zero value counts as true, negatives included; a missing entry counts as false.
		/// </summary>
		public bool GetOtherBool(int type) {
			return (GetOtherValue(type) != 0);
		}

		/// <summary>
		/// Takes the entry with type 3, truncates it to int, then casts it to short.
		/// </summary>
		public short RessurectHP()
		{
			return (short)GetOtherInt(3);
		}

		/// <summary>
		/// Turns the hp percentage in up into a factor: hp = 25 gives 0.25, and a missing up object
		/// gives 0. The mp, exp, macca and drop getters below follow the same rule.
		/// </summary>
		public float getHPRatio()
		{
			if (this.up == null)
			{
				return 0;
			}
			return 0.01f * this.up.hp;
		}

		public float getMPRatio()
		{
			if (this.up == null)
			{
				return 0;
			}
			return 0.01f * this.up.mp;
		}

		public float getExpRatio()
		{
			if (this.up == null)
			{
				return 0;
			}
			return 0.01f * this.up.exp;
		}

		
		public float getMaccaRatio()
		{
			if (this.up == null)
			{
				return 0;
			}
			return 0.01f * this.up.macca;
		}

		public float getDropRatio()
		{
			if (this.up == null)
			{
				return 0;
			}
			return 0.01f * this.up.drop;
		}

		/// <summary>
		/// Reads the entry with type 15 from other and scales it the same way, so a value of 30
		/// gives 0.3 and no entry gives 0.
		/// </summary>
		public float getCounterRatio()
		{
			return 0.01f * GetOtherValue(15);
		}

		public float getCounterPowerRatio()
		{
			return 0.01f * GetOtherValue(16);
		}

		/// <summary>
		/// Uses rate_up.cri rather than the other list; a null rate_up gives 0.
		/// </summary>
		public float getCriticalRatio()
		{
			if (this.rate_up == null)
			{
				return 0;
			}
			return 0.01f * this.rate_up.cri;
		}

		/// <summary>
		/// Scales the entry with type 4 by 0.01, and getAutoMPRatio does the same with type 5; a
		/// missing entry gives 0.
		/// </summary>
		public float getAutoHPRatio()
		{
			return 0.01f * GetOtherValue(4);
		}

		public float getAutoMPRatio()
		{
			return 0.01f * GetOtherValue(5);
		}

		/// <summary>
		/// Finds the description for the level after lv: lv is incremented first, so lv = 2 matches
		/// the entry with level 3. The first non-null entry at that level whose aff_skill_id
		/// resolves through Context.FindDevilSkill supplies bd.desc, and the search stops there.
		/// The list therefore has at most one item, and it is empty when skl_levels is null or
		/// empty or nothing matches.
		/// </summary>
		public List<String> GetLvUpDesc(int lv)
		{
			List<String> result = new List<string>();
			if (this.skl_levels != null && this.skl_levels.Length > 0)
			{
				lv++;
				
				foreach (SCSkillLevelPassive skillLevel in this.skl_levels)
				{
					if (skillLevel == null) continue;
					// Entries whose skill is not found are passed over, so a later entry at the
					// same level can still supply the description.
					if (lv != skillLevel.level) continue;
					
					SCBD bd = Context.FindDevilSkill(skillLevel.aff_skill_id);
					if (bd == null) continue;

					result.Add(bd.desc);
					break;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Returns null when skl_levels is null or empty. Otherwise it returns one list per
		/// skl_levels entry, in the same order, each holding that entry's description or left empty
		/// when the entry is null or its skill is not found. For example, three entries with a null
		/// middle one give lists of sizes 1, 0 and 1 when both skills resolve.
		/// </summary>
		public List<String>[] GetLvDesc()
		{
			if (this.skl_levels == null || this.skl_levels.Length <= 0) return null;

			List<String>[] result = new List<string>[skl_levels.Length];

			if (this.skl_levels != null && this.skl_levels.Length > 0)
			{
				for (int i = 0; i < this.skl_levels.Length ; i ++)
				{
					SCSkillLevelPassive skillLevel = this.skl_levels[i];
					// The list is created before the null checks, so every slot of result is
					// non-null.
					result[i] = new List<string>();
					
					if (skillLevel == null) continue;
					
					SCBD bd = Context.FindDevilSkill(skillLevel.aff_skill_id);
					if (bd == null) continue;

					result[i].Add(bd.desc);
				}
			}

			return result;
		}
	}
}
