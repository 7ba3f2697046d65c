/*
 * Holds battle calculation constants read from a JSON object, with every number kept in CodeStage
 * ACTk obscured types rather than plain float or int. The reader constructor skips the opening
 * brace, passes each key to __parseResponse, and stops at the closing brace. __parseResponse reads
 * that key's value, turns segment arrays into SCObsSegment arrays and skips keys it does not know.
 * After loading, getSegment and the getHitAgi, getHitLuk and getCriLuk wrappers map a stat onto a
 * stepwise table, and the getBufDebuf methods turn a clamped buff level into an index into a
 * three-entry table. SCSegment has the same JSON shape as SCObsSegment but stores plain floats.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex.Http.Const
{		
	/**
	 * パラメータ計算定義
	 *
	 */
	public class SCObsConst
	{
		/// <summary>
		/// Each ObscuredFloat or ObscuredInt field is set through an explicit cast from the parsed
		/// float or int, and code reads it back by casting to float or int, as getSegment does.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdmg_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydmg_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phyatk_param;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdef_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdmg_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_dmg_sub_correct;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdmg_rand_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_dmg_cri;
		/// <summary>
		/// Step table for getHitAgi; its entries need ascending border order because getSegment
		/// searches from the end.
		/// </summary>
		public SCObsSegment[] calc_hit_agi;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydmg_scale;
		/// <summary>
		/// Step table for getHitLuk, read by getSegment with the same descending scan.
		/// </summary>
		public SCObsSegment[] calc_hit_luk;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdef_param;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdef_level;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydef_base;
		/// <summary>
		/// Step table for getCriLuk, with the same ordering rule.
		/// </summary>
		public SCObsSegment[] calc_cri_luk;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydmg_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magatk_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydmg_rand_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phyatk_level;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydef_param;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdef_subparam;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydef_level;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydef_subparam;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdmg_scale;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magdmg_rand_max;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magatk_level;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phydmg_rand_max;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_dmg_res_none;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_dmg_res_weak;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_dmg_res_strong;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_magatk_param;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_phyatk_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_heal_scale;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_heal_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_heal_sub_correct;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_heal_rand_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_heal_rand_max;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_bad_luck_base;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_bad_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_physical_hit_min;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat calc_aiauto_chainskill;
		/// <summary>
		/// Indexed by getBufDebufAtkRatio with a buff level clamped and shifted to 0, 1 or 2, so
		/// the array needs at least three entries; only val of each entry is read there.
		/// </summary>
		public SCObsSegment[] bufdebuf_atk;
		/// <summary>
		/// Same three-slot layout as bufdebuf_atk, read by getBufDebufDefRatio.
		/// </summary>
		public SCObsSegment[] bufdebuf_def;
		/// <summary>
		/// Same three-slot layout, read by getBufDebufAgiRatio.
		/// </summary>
		public SCObsSegment[] bufdebuf_agi;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat poison_dmg;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt barrier_turn_num;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt redia_turn_num;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat redia_heal_rate;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt redia_heal_id;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt curse_turn_num;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat curse_decrease_rate;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt infirmity_turn_num;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gk_limit_turn;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pvp_mp_first;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pvp_mp_second;
		/// <summary>
		/// Filled element by element from a JSON array of integers; it stays null if the key is
		/// absent or its value is not an array.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] enemy_ai_prio;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mp_min_value;
		/// <summary>
		/// Upper clamp for buff levels in the getBufDebuf methods; together with MaxDebuff it
		/// bounds the table index to 0..2.
		/// </summary>
		public const System.SByte MaxBuff = 1;
		/// <summary>
		/// Lower clamp; subtracting this -1 raises a clamped level by one, so -1, 0 and 1 become
		/// indices 0, 1 and 2.
		/// </summary>
		public const System.SByte MaxDebuff = -1;
		
		/// <summary>
		/// Leaves all fields at their defaults, with the segment arrays and enemy_ai_prio null.
		/// </summary>
		public SCObsConst()
		{}

		/// <summary>
		/// A null reader returns an object whose fields are at their defaults, as with the
		/// parameterless constructor.
		/// </summary>
		public SCObsConst(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			// Reads token by token until the object's closing brace. Only key tokens reach
			// __parseResponse, which must consume exactly the value that follows so the next
			// GetToken lands on the next key.
			while(true)
			{
				var o = __reader.GetToken();
				// The opening brace may or may not still be in the stream. When the caller already
				// consumed it, as the array branches do for nested objects, the first token is a
				// key instead.
				if(o.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if(o.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				else
				{
					this.__parseResponse(o.GetString(), __reader);
				}
			}
		}

		/// <summary>
		/// Called once per key with the reader placed just before that key's value; it is virtual
		/// so a subclass can handle more keys and fall back here.
		/// </summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key)
			{								
				// Scalar keys read one token and convert it with Float or Int; the order of the
				// cases has no effect because keys are matched by name.
				case "calc_magdmg_base":	// float 必須 
					this.calc_magdmg_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydmg_min":	// float 必須 
					this.calc_phydmg_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phyatk_param":	// float 必須 
					this.calc_phyatk_param = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdef_base":	// float 必須 
					this.calc_magdef_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdmg_min":	// float 必須 
					this.calc_magdmg_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_dmg_sub_correct":	// float 必須 
					this.calc_dmg_sub_correct = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdmg_rand_min":	// float 必須 
					this.calc_magdmg_rand_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_dmg_cri":	// float 必須 
					this.calc_dmg_cri = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				// Array-of-objects keys share this pattern, which is repeated for calc_hit_luk,
				// calc_cri_luk and the three bufdebuf tables.
				case "calc_hit_agi":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					// An ArrayEnd or Error here leaves calc_hit_agi unchanged; the break only
					// leaves this switch case.
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					// Any other first token, such as a scalar or null, is consumed without setting
					// the field.
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						// Example: [{"border":0,"val":1},null] produces a two-entry array whose
						// second element is null.
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							// A JSON null becomes a null slot, so the array length still matches
							// the JSON array length.
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								// The loop already consumed this element's opening brace, so the
								// SCObsSegment constructor starts at the first key and stops at
								// the element's closing brace, leaving the reader on the next
								// element or on ArrayEnd.
								list.Add(new SCObsSegment(__reader));
							}
						}
						// Assigned only after the loop ends; an Error token ends the loop early
						// and keeps the elements read so far.
						this.calc_hit_agi = list.ToArray();
					}
				}
				break;
	
				case "calc_phydmg_scale":	// float 必須 
					this.calc_phydmg_scale = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				// Same array pattern as calc_hit_agi, filling calc_hit_luk.
				case "calc_hit_luk":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCObsSegment(__reader));
							}
						}
						this.calc_hit_luk = list.ToArray();
					}
				}
				break;
	
				case "calc_magdef_param":	// float 必須 
					this.calc_magdef_param = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdef_level":	// float 必須 
					this.calc_magdef_level = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydef_base":	// float 必須 
					this.calc_phydef_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				// Same array pattern, filling calc_cri_luk.
				case "calc_cri_luk":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCObsSegment(__reader));
							}
						}
						this.calc_cri_luk = list.ToArray();
					}
				}
				break;
	
				case "calc_phydmg_base":	// float 必須 
					this.calc_phydmg_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magatk_base":	// float 必須 
					this.calc_magatk_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydmg_rand_min":	// float 必須 
					this.calc_phydmg_rand_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phyatk_level":	// float 必須 
					this.calc_phyatk_level = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydef_param":	// float 必須 
					this.calc_phydef_param = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdef_subparam":	// float 必須 
					this.calc_magdef_subparam = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydef_level":	// float 必須 
					this.calc_phydef_level = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydef_subparam":	// float 必須 
					this.calc_phydef_subparam = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdmg_scale":	// float 必須 
					this.calc_magdmg_scale = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magdmg_rand_max":	// float 必須 
					this.calc_magdmg_rand_max = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magatk_level":	// float 必須 
					this.calc_magatk_level = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phydmg_rand_max":	// float 必須 
					this.calc_phydmg_rand_max = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_dmg_res_none":	// float 必須 
					this.calc_dmg_res_none = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_dmg_res_weak":	// float 必須 
					this.calc_dmg_res_weak = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_dmg_res_strong":	// float 必須 
					this.calc_dmg_res_strong = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_magatk_param":	// float 必須 
					this.calc_magatk_param = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_phyatk_base":	// float 必須 
					this.calc_phyatk_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_heal_scale":	// float 必須 
					this.calc_heal_scale = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_heal_min":	// float 必須 
					this.calc_heal_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_heal_sub_correct":	// float 必須 
					this.calc_heal_sub_correct = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_heal_rand_min":	// float 必須 
					this.calc_heal_rand_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_heal_rand_max":	// float 必須 
					this.calc_heal_rand_max = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_bad_luck_base":	// float 必須 
					this.calc_bad_luck_base = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_bad_min":	// float 必須 
					this.calc_bad_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_physical_hit_min":	// float 必須 
					this.calc_physical_hit_min = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "calc_aiauto_chainskill":	// float 必須 
					this.calc_aiauto_chainskill = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				// Same array pattern; getBufDebufAtkRatio indexes the resulting table by 0..2.
				case "bufdebuf_atk":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCObsSegment(__reader));
							}
						}
						this.bufdebuf_atk = list.ToArray();
					}
				}
				break;
	
				// Same array pattern, filling bufdebuf_def for getBufDebufDefRatio.
				case "bufdebuf_def":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCObsSegment(__reader));
							}
						}
						this.bufdebuf_def = list.ToArray();
					}
				}
				break;
	
				// Same array pattern, filling bufdebuf_agi for getBufDebufAgiRatio.
				case "bufdebuf_agi":	// template{SCSegment} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<SCObsSegment>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							if(o.type == TALVORA.Common.Json.Token.Type.Null)
							{
								list.Add(null);
							}
							else
							{
								list.Add(new SCObsSegment(__reader));
							}
						}
						this.bufdebuf_agi = list.ToArray();
					}
				}
				break;
	
				case "poison_dmg":	// float 必須 
					this.poison_dmg = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				// Integer keys take the token's Int value and store it through the ObscuredInt
				// cast.
				case "barrier_turn_num":	// int 必須 
					this.barrier_turn_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "redia_turn_num":	// int 必須 
					this.redia_turn_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "redia_heal_rate":	// float 必須 
					this.redia_heal_rate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "redia_heal_id":	// int 必須 
					this.redia_heal_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "curse_turn_num":	// int 必須 
					this.curse_turn_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "curse_decrease_rate":	// float 必須 
					this.curse_decrease_rate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "infirmity_turn_num":	// int 必須 
					this.infirmity_turn_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "gk_limit_turn":	// int 必須 
					this.gk_limit_turn = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "pvp_mp_first":	// int 必須 
					this.pvp_mp_first = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				case "pvp_mp_second":	// int 必須 
					this.pvp_mp_second = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
				// Same outer array handling as the segment tables, but each element is read
				// directly as an int instead of as a nested object.
				case "enemy_ai_prio":	// template{int} 必須 
				{
					var o = __reader.GetToken();
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else if(o.type == TALVORA.Common.Json.Token.Type.Error)
					{
						break;
					}
					if(o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var list = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
						while(true)
						{
							o = __reader.GetToken();
							if(o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else if(o.type == TALVORA.Common.Json.Token.Type.Error)
							{
								break;
							}
							// Each element is a single token, so no nested constructor is needed
							// to keep the reader aligned.
							list.Add((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)o.Int);
						}
						this.enemy_ai_prio = list.ToArray();
					}
				}
				break;
	
			case "mp_min_value":
					this.mp_min_value = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
					break;
				
			default:
					// The whole value of an unknown key is skipped, so the caller's next GetToken
					// returns the following key and not part of this value.
					__reader.SkipValue();
					break;
			}
		}
	
		//// Func and Other ////
		/// <summary>
		/// Get assumed value by segments
		/// </summary>
		/// <param name="segments"></param>
		/// <param name="d"></param>
		/// <returns></returns>
		public static float getSegment( SCObsSegment[] segments, float d )
		{
			// Scans from the last segment down and returns the val of the first one whose border
			// is at or below d, so the segments must be sorted by ascending border for this to
			// pick the highest matching step. Example: borders 0, 50, 100 with vals 1.0, 1.2, 1.5
			// and d = 75 checks 100 (no), then 50 (yes), and returns 1.2.
			for (int i = segments.Length - 1; 0 <= i; i--) {
				if ((float)segments[i].border <= d) {
					return (float)segments[i].val;
				}
			}
			// Reached when d is below every border, so it falls back to the first segment's val.
			// With an empty array the loop never runs and this index throws
			// IndexOutOfRangeException.
			return (float)segments [0].val;
		}

		/// <summary>
		/// 命中計算用敏捷ステータス補正
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public float getHitAgi(int d)
		{
			// The int stat widens to float before the lookup; calc_hit_agi must be non-null, since
			// getSegment reads its Length.
			return getSegment(this.calc_hit_agi,d);
		}
		/// <summary>
		/// 命中計算用幸運ステータス補正
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public float getHitLuk(int d)
		{
			// Same lookup over calc_hit_luk.
			return getSegment(this.calc_hit_luk,d);
		}
		/// <summary>
		/// クリティカル計算用幸運ステータス補正
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public float getCriLuk(int d)
		{
			// Same lookup over calc_cri_luk.
			return getSegment(this.calc_cri_luk,d);
		}
		/// <summary>
		/// 攻撃者のバフ値から所定の数値を返す
		/// </summary>
		/// <param name="buff"></param>
		/// <returns></returns>
		public float getBufDebufAtkRatio(int buff)
		{
			// Clamps the level to -1..1, then subtracting MaxDebuff (-1) adds one. Buff 5 becomes
			// 1 and then index 2, buff -3 becomes -1 and then index 0, and buff 0 maps to index 1.
			buff = UnityEngine.Mathf.Clamp(buff, (int)SCObsConst.MaxDebuff, (int)SCObsConst.MaxBuff) - SCObsConst.MaxDebuff;
			// Only val is read; the border of these table entries plays no part here.
			return (float)this.bufdebuf_atk[buff].val;
		}
		/// <summary>
		/// 防御者のバフ値から所定の数値を返す
		/// </summary>
		/// <param name="buff"></param>
		/// <returns></returns>
		public float getBufDebufDefRatio(int buff)
		{
			// Same clamp and shift as getBufDebufAtkRatio, indexing bufdebuf_def.
			buff = UnityEngine.Mathf.Clamp(buff, (int)SCObsConst.MaxDebuff, (int)SCObsConst.MaxBuff) - SCObsConst.MaxDebuff;
			return (float)this.bufdebuf_def[buff].val;
		}
		/// <summary>
		/// 敏捷に関連するバフ値から所定の数値を返す
		/// </summary>
		/// <param name="buff"></param>
		/// <returns></returns>
		public float getBufDebufAgiRatio(int buff)
		{
			// Same clamp and shift, indexing bufdebuf_agi.
			buff = UnityEngine.Mathf.Clamp(buff, (int)SCObsConst.MaxDebuff, (int)SCObsConst.MaxBuff) - SCObsConst.MaxDebuff;
			return (float)this.bufdebuf_agi[buff].val;
		}
		
		public void copyFrom( SCConst src )
		{
		}

	}

	/// <summary>
	/// One step of a table read by getSegment: an input at or above border, and below the next
	/// step's border, maps to val.
	/// </summary>
	public class SCObsSegment
	{
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat border;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat val;
		
		public SCObsSegment()
		{}

		/// <summary>
		/// SCObsConst calls this for each array element, usually after the element's opening brace
		/// is already consumed; the ObjectBegin check also accepts a stream that still starts with
		/// it.
		/// </summary>
		public SCObsSegment(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			while(true)
			{
				var o = __reader.GetToken();
				if(o.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if(o.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				else
				{
					this.__parseResponse(o.GetString(), __reader);
				}
			}
		}

		/// <summary>
		/// Reads border and val as floats and skips the value of any other key, so the object can
		/// carry extra fields without breaking the parse.
		/// </summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key)
			{				
				case "border":	// float 必須 
					this.border = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				case "val":	// float 必須 
					this.val = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
					break;
				
				default:
					__reader.SkipValue();
					break;
			}
		}
	}	

	/// <summary>
	/// Same JSON shape as SCObsSegment but with plain floats; getSegment does not accept it, since
	/// it takes SCObsSegment arrays.
	/// </summary>
	public class SCSegment
	{
		public float border;
		public float val;
		
		public SCSegment()
		{}

		public SCSegment(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			while(true)
			{
				var o = __reader.GetToken();
				if(o.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if(o.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				else
				{
					this.__parseResponse(o.GetString(), __reader);
				}
			}
		}
		
		/// <summary>
		/// Builds a segment directly from a border and a value, without JSON.
		/// </summary>
		public SCSegment( float b, float v)
		{
			this.border = b;
			this.val = v;
		}

		/// <summary>
		/// Same key handling as SCObsSegment.__parseResponse, but it stores plain floats.
		/// </summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key)
			{				
				case "border":	// float 必須 
					this.border = __reader.GetToken().Float;
					break;
				
				case "val":	// float 必須 
					this.val = __reader.GetToken().Float;
					break;
				
				default:
					__reader.SkipValue();
					break;
			}
		}
	}	
}
