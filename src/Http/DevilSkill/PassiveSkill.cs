/*
 * Maps the JSON objects that describe passive devil skills onto plain classes with public fields,
 * one class per object shape. Each reader constructor pulls tokens from a shared TALVORA
 * Json.Reader. It skips an ObjectBegin, stops at the first ObjectEnd, and treats every other token
 * as a key that it passes to the virtual __parseResponse. That method reads the key's value from
 * the same reader as the field's type, builds arrays through a List, or calls SkipValue for keys
 * it does not list. SCSkillLevel calls the SCSkillLevelAffect reader constructor for each aff_list
 * element, so both advance the one reader in order. The parameterless constructors leave fields at
 * zero, false or null.
 */
using TALVORA.Common;

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvAvoid {
		/// <summary>
		/// タイプ
		/// </summary>
		public sbyte type/* 0 */;
		/// <summary>
		/// 成立率(0-100%)
		/// </summary>
		public sbyte rate;
		

		// --- Constructor
		public SCPsvAvoid()
		{
		}

		// --- Constructor
		public SCPsvAvoid(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader returns at once, so type and rate keep 0, the same result as the
			// parameterless constructor.
			if(__reader == null) {
				return;
			}
			// Loops until the closing ObjectEnd. Skipping ObjectBegin lets the constructor start
			// either before the opening brace or just after it, since an enclosing array loop may
			// already have taken that token. Every other token is taken as a key, so
			// __parseResponse must consume the value behind it before the next turn; otherwise
			// that value would be read as a key.
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				// For {"type":3,"rate":50} the tokens run ObjectBegin, type, 3, rate, 50,
				// ObjectEnd. Only the two key tokens reach this call, and __parseResponse takes 3
				// and 50 itself, so the loop next meets rate and then ObjectEnd.
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Each case reads exactly one token as its value. The method is protected virtual, so
			// a subclass can add keys and fall back to this switch.
			switch(__key) {
			case "type":
				this.type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "rate":
				// rate is an sbyte (-128 to 127), so the 0-100 percent range fits; it is stored as
				// given, with no clamping.
				this.rate = __reader.GetToken().Sbyte;
				break;
			default:
				// A key not listed still has its value consumed here, which keeps the constructor
				// loop aligned on keys.
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvBoost {
		/// <summary>
		/// 属性
		/// </summary>
		public sbyte attr/* 0 */;
		/// <summary>
		/// 威力アップ率
		/// </summary>
		public short rate/* 0 */;
		

		// --- Constructor
		public SCPsvBoost()
		{
		}

		// --- Constructor
		public SCPsvBoost(TALVORA.Common.Json.Reader __reader)

		{
			// Same token loop as SCPsvAvoid; a null reader leaves attr and rate at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Keys can come in any order. A missing key leaves its field at 0, and a repeated key
			// overwrites the earlier value.
			switch(__key) {
			case "attr":
				this.attr = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "rate":
				// rate is read as a short, wider than the sbyte attr, so a value past 127 such as
				// 150 fits; short spans -32768 to 32767.
				this.rate = __reader.GetToken().Short/* 0 */;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvCond {
		/// <summary>
		/// 基本攻撃タイプ
		/// </summary>
		public sbyte attack_type/* 0 */;
		/// <summary>
		/// 攻撃の効果
		/// </summary>
		public byte attack_effect/* 0 */;
		/// <summary>
		/// 攻撃の効果に対する値
		/// </summary>
		public int attack_value/* 0 */;
		/// <summary>
		/// ダメージタイプ
		/// </summary>
		public sbyte damage_type/* 0 */;
		/// <summary>
		/// ダメージの効果
		/// </summary>
		public byte damage_effect/* 0 */;
		/// <summary>
		/// ダメージの効果に対する値
		/// </summary>
		public int damage_value/* 0 */;
		/// <summary>
		/// 発動条件タイプ
		/// </summary>
		public sbyte timing_type/* 0 */;
		/// <summary>
		/// 発動対象
		/// </summary>
		public sbyte timing_target/* 0 */;
		/// <summary>
		/// 発動条件
		/// </summary>
		public sbyte timing_conditions/* 0 */;
		/// <summary>
		/// 効果
		/// </summary>
		public byte timing_effect/* 0 */;
		/// <summary>
		/// 発動要素に対する数値
		/// </summary>
		public int timing_value/* 0 */;
		
		// ディクショナリ
		static System.Collections.Generic.Dictionary<string, int> keyIndexTable = new System.Collections.Generic.Dictionary<string, int>(){
			{ "attack_type", 0 },
			{ "attack_effect", 1 },
			{ "attack_value", 2 },
			{ "damage_type", 3 },
			{ "damage_effect", 4 },
			{ "damage_value", 5 },
			{ "timing_type", 6 },
			{ "timing_target", 7 },
			{ "timing_conditions", 8 },
			{ "timing_effect", 9 },
			{ "timing_value", 10 },
		};
		

		// --- Constructor
		public SCPsvCond()
		{
		}

		// --- Constructor
		public SCPsvCond(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves all eleven fields at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// The fields form attack, damage and timing groups, each read at its own width: sbyte
			// for type codes, byte for effect codes and int for values. The timing group also has
			// target and conditions, both sbyte.
			switch(__key) {
			case "attack_type":
				this.attack_type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "attack_effect":
				// Byte is unsigned (0 to 255), unlike the signed sbyte type code read just before
				// it.
				this.attack_effect = __reader.GetToken().Byte/* 0 */;
				break;
			case "attack_value":
				// The value fields are ints, so they hold numbers well past the small code ranges,
				// such as 5000.
				this.attack_value = __reader.GetToken().Int/* 0 */;
				break;
			case "damage_type":
				this.damage_type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "damage_effect":
				this.damage_effect = __reader.GetToken().Byte/* 0 */;
				break;
			case "damage_value":
				this.damage_value = __reader.GetToken().Int/* 0 */;
				break;
			case "timing_type":
				this.timing_type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "timing_target":
				this.timing_target = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "timing_conditions":
				this.timing_conditions = __reader.GetToken().Sbyte;
				break;
			case "timing_effect":
				this.timing_effect = __reader.GetToken().Byte;
				break;
			case "timing_value":
				this.timing_value = __reader.GetToken().Int;
				break;
			default:
				// A key not listed is skipped, value included, so the loop's next token is again a
				// key or ObjectEnd.
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvDamage {
		/// <summary>
		/// ダメージ増減の対象タイプ
		/// </summary>
		public sbyte up_type/* 0 */;
		/// <summary>
		/// ダメージ増減率
		/// </summary>
		public float up_rate/* 0 */;
		/// <summary>
		/// ダメージカットの対象タイプ
		/// </summary>
		public sbyte cut_type/* 0 */;
		/// <summary>
		/// ダメージカット率
		/// </summary>
		public float cut_rate/* 0 */;
		

		// --- Constructor
		public SCPsvDamage()
		{
		}

		// --- Constructor
		public SCPsvDamage(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves both type codes at 0 and both rates at 0.0f.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			switch(__key) {
			case "up_type":
				this.up_type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "up_rate":
				// The two rates are read with Float, so a fraction such as 0.25 is kept as is. The
				// matching type fields are sbyte codes.
				this.up_rate = __reader.GetToken().Float/* 0 */;
				break;
			case "cut_type":
				this.cut_type = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "cut_rate":
				this.cut_rate = __reader.GetToken().Float;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvDuringState {
		/// <summary>
		/// 付加対象
		/// </summary>
		public sbyte target/* 0 */;
		/// <summary>
		/// 付与マイナス効果
		/// </summary>
		public sbyte[]/* 0 */ bad;
		/// <summary>
		/// 付与プラス効果
		/// </summary>
		public sbyte[]/* 0 */ good;
		/// <summary>
		/// 付与したいスキルのID
		/// </summary>
		public int skill_id/* 0 */;
		

		// --- Constructor
		public SCPsvDuringState()
		{
		}

		// --- Constructor
		public SCPsvDuringState(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves target and skill_id at 0 and the bad and good arrays null.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Scalar keys read one token each. The array keys, bad and good, read until ArrayEnd.
			switch(__key) {
			case "target":
				this.target = __reader.GetToken().Sbyte/* 0 */;
				break;
			// The first token decides the path for bad. An ArrayEnd or Error leaves bad null. A
			// token that is neither of those nor ArrayBegin, such as a JSON null, is consumed and
			// also leaves bad null. Only ArrayBegin builds a list.
			case "bad":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						// Elements are gathered in a List because their count is only known once
						// ArrayEnd arrives.
						System.Collections.Generic.List<sbyte>__list = new System.Collections.Generic.List<sbyte>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							// Each element token is converted straight to sbyte; this loop has no
							// Null branch.
							__list.Add(__t.Sbyte);
						}
						// An empty [] gives a zero-length array rather than null, so an empty list
						// can be told apart from an absent key.
						this.bad = __list.ToArray();
					}
				}
				break;
			// good follows the same rules as bad: null when absent or not an array, and cut short
			// at an Error token.
			case "good":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<sbyte>__list = new System.Collections.Generic.List<sbyte>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							__list.Add(__t.Sbyte);
						}
						this.good = __list.ToArray();
					}
				}
				break;
			case "skill_id":
				// skill_id is an int, read the same way as the other scalar keys.
				this.skill_id = __reader.GetToken().Int/* 0 */;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvGD {
		/// <summary>
		/// 階層ダメージ減少
		/// </summary>
		public float floor_damage_cut/* 0 */;
		/// <summary>
		/// 闇回避
		/// </summary>
		public bool avoid_dark/* 0 */;
		

		// --- Constructor
		public SCPsvGD()
		{
		}

		// --- Constructor
		public SCPsvGD(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves floor_damage_cut at 0.0f and avoid_dark false.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			switch(__key) {
			case "floor_damage_cut":
				// floor_damage_cut is read with Float, so fractional values are kept.
				this.floor_damage_cut = __reader.GetToken().Float/* 0 */;
				break;
			case "avoid_dark":
				// avoid_dark is read from one Bool token; a missing key leaves it false.
				this.avoid_dark = __reader.GetToken().Bool/* 0 */;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvOther {
		/// <summary>
		/// 効果タイプ
		/// </summary>
		public int type/* 0 */;
		/// <summary>
		/// 増分
		/// </summary>
		public float value/* 0 */;
		

		// --- Constructor
		public SCPsvOther()
		{
		}

		// --- Constructor
		public SCPsvOther(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves type at 0 and value at 0.0f.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			switch(__key) {
			case "type":
				// type is read as an int here, wider than the sbyte type fields in the other
				// classes.
				this.type = __reader.GetToken().Int/* 0 */;
				break;
			case "value":
				// value is a float, so an increment such as 1.5 is kept whole.
				this.value = __reader.GetToken().Float;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvPenetResist {
		/// <summary>
		/// 会心強
		/// </summary>
		public bool strong/* 0 */;
		/// <summary>
		/// 会心耐性
		/// </summary>
		public bool avoid/* 0 */;
		/// <summary>
		/// 会心反射
		/// </summary>
		public bool repel/* 0 */;
		/// <summary>
		/// 会心吸収
		/// </summary>
		public bool drain/* 0 */;
		

		// --- Constructor
		public SCPsvPenetResist()
		{
		}

		// --- Constructor
		public SCPsvPenetResist(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves all four flags false.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Each of the four keys reads one Bool token. A missing key leaves its flag false, so
			// for {"repel":true} only repel is set.
			switch(__key) {
			case "strong":
				this.strong = __reader.GetToken().Bool/* 0 */;
				break;
			case "avoid":
				this.avoid = __reader.GetToken().Bool/* 0 */;
				break;
			case "repel":
				this.repel = __reader.GetToken().Bool/* 0 */;
				break;
			case "drain":
				this.drain = __reader.GetToken().Bool;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvPressBreakBonus {
		/// <summary>
		/// 回避
		/// </summary>
		public sbyte avoid/* 0 */;
		/// <summary>
		/// 反射
		/// </summary>
		public sbyte repel/* 0 */;
		/// <summary>
		/// 吸収
		/// </summary>
		public sbyte drain/* 0 */;
		

		// --- Constructor
		public SCPsvPressBreakBonus()
		{
		}

		// --- Constructor
		public SCPsvPressBreakBonus(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves avoid, repel and drain at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// The key names match the flags in SCPsvPenetResist, but here they are read as sbyte
			// numbers, not Bool.
			switch(__key) {
			case "avoid":
				this.avoid = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "repel":
				this.repel = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "drain":
				this.drain = __reader.GetToken().Sbyte;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvRateUp {
		/// <summary>
		/// 会心率 単位：％
		/// </summary>
		public short cri/* 0 */;
		/// <summary>
		/// 命中率 単位：％
		/// </summary>
		public short hit/* 0 */;
		/// <summary>
		/// 回避率 単位：％
		/// </summary>
		public short eva/* 0 */;
		/// <summary>
		/// 状態異常付加成功率
		/// </summary>
		public short status_hit/* 0 */;
		/// <summary>
		/// 状態異常耐性値
		/// </summary>
		public short status_resist/* 0 */;
		/// <summary>
		/// 状態異常回復値
		/// </summary>
		public float status_recover/* 0 */;
		

		// --- Constructor
		public SCPsvRateUp()
		{
		}

		// --- Constructor
		public SCPsvRateUp(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves the five shorts at 0 and status_recover at 0.0f.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// cri, hit, eva, status_hit and status_resist are shorts; status_recover alone is a
			// float.
			switch(__key) {
			case "cri":
				this.cri = __reader.GetToken().Short/* 0 */;
				break;
			case "hit":
				this.hit = __reader.GetToken().Short/* 0 */;
				break;
			case "eva":
				this.eva = __reader.GetToken().Short/* 0 */;
				break;
			case "status_hit":
				this.status_hit = __reader.GetToken().Short/* 0 */;
				break;
			case "status_resist":
				this.status_resist = __reader.GetToken().Short/* 0 */;
				break;
			case "status_recover":
				// Float keeps a fractional recovery value such as 0.5, which a short could not
				// hold.
				this.status_recover = __reader.GetToken().Float;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvResist {
		/// <summary>
		/// 属性
		/// </summary>
		public sbyte attr/* 0 */;
		/// <summary>
		/// 防御
		/// </summary>
		public sbyte type/* 0 */;
		

		// --- Constructor
		public SCPsvResist()
		{
		}

		// --- Constructor
		public SCPsvResist(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves attr and type at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// attr and type are both read as sbyte codes; a key missing from the JSON leaves its
			// field at 0.
			switch(__key) {
			case "attr":
				this.attr = __reader.GetToken().Sbyte/* 0 */;
				break;
			case "type":
				this.type = __reader.GetToken().Sbyte;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	// 悪魔スキル
	public class SCPsvUp {
		/// <summary>
		/// 体力
		/// </summary>
		public short hp/* 0 */;
		/// <summary>
		/// 精神力
		/// </summary>
		public short mp/* 0 */;
		/// <summary>
		/// 力
		/// </summary>
		public short str/* 0 */;
		/// <summary>
		/// 魔
		/// </summary>
		public short mag/* 0 */;
		/// <summary>
		/// 体
		/// </summary>
		public short vit/* 0 */;
		/// <summary>
		/// 速さ
		/// </summary>
		public short agi/* 0 */;
		/// <summary>
		/// 幸運
		/// </summary>
		public short luk/* 0 */;
		/// <summary>
		/// 経験値
		/// </summary>
		public short exp/* 0 */;
		/// <summary>
		/// マッカ
		/// </summary>
		public short macca/* 0 */;
		/// <summary>
		/// ドロップ率
		/// </summary>
		public short drop/* 0 */;
		
		// ディクショナリ
		static System.Collections.Generic.Dictionary<string, int> keyIndexTable = new System.Collections.Generic.Dictionary<string, int>(){
			{ "hp", 0 },
			{ "mp", 1 },
			{ "str", 2 },
			{ "mag", 3 },
			{ "vit", 4 },
			{ "agi", 5 },
			{ "luk", 6 },
			{ "exp", 7 },
			{ "macca", 8 },
			{ "drop", 9 },
		};
		

		// --- Constructor
		public SCPsvUp()
		{
		}

		// --- Constructor
		public SCPsvUp(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves all ten stat fields at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Ten stat keys, each read as a short. For {"hp":20,"str":5} only hp and str change,
			// and the other eight stay 0.
			switch(__key) {
			case "hp":
				this.hp = __reader.GetToken().Short/* 0 */;
				break;
			case "mp":
				this.mp = __reader.GetToken().Short/* 0 */;
				break;
			case "str":
				this.str = __reader.GetToken().Short/* 0 */;
				break;
			case "mag":
				this.mag = __reader.GetToken().Short/* 0 */;
				break;
			case "vit":
				this.vit = __reader.GetToken().Short/* 0 */;
				break;
			case "agi":
				this.agi = __reader.GetToken().Short/* 0 */;
				break;
			case "luk":
				this.luk = __reader.GetToken().Short/* 0 */;
				break;
			case "exp":
				this.exp = __reader.GetToken().Short/* 0 */;
				break;
			case "macca":
				this.macca = __reader.GetToken().Short/* 0 */;
				break;
			case "drop":
				// drop is read as a short like the other nine stat values.
				this.drop = __reader.GetToken().Short;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	/// <summary>
	/// 習得済みパッシブスキル
	/// </summary>
	public class SCSkill {
		/// <summary>
		/// パッシブスペルのID
		/// </summary>
		public int id/* 0 */;
		/// <summary>
		/// 現在のレベル
		/// </summary>
		public int lv/* 0 */;
		

		// --- Constructor
		public SCSkill()
		{
		}

		// --- Constructor
		public SCSkill(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves id and lv at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// id and lv are both ints, and keys not listed are skipped.
			switch(__key) {
			case "id":
				this.id = __reader.GetToken().Int/* 0 */;
				break;
			case "lv":
				this.lv = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	/// <summary>
	/// パッシブスキル
	/// </summary>
	public class SCSkillLevel {
		/// <summary>
		/// 必要なポイント
		/// </summary>
		public int need_point/* 0 */;
		/// <summary>
		/// レベル
		/// </summary>
		public int level/* 0 */;
		/// <summary>
		/// スキルの効果リスト
		/// </summary>
		public SCSkillLevelAffect[]/* 0 */ aff_list;
		

		// --- Constructor
		public SCSkillLevel()
		{
		}

		// --- Constructor
		public SCSkillLevel(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves need_point and level at 0 and aff_list null.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// need_point and level are read as scalars. aff_list holds nested objects, each parsed
			// by its own class.
			switch(__key) {
			case "need_point":
				this.need_point = __reader.GetToken().Int/* 0 */;
				break;
			case "level":
				this.level = __reader.GetToken().Int/* 0 */;
				break;
			// Same first-token rules as the sbyte arrays in SCPsvDuringState: aff_list stays null
			// unless an ArrayBegin arrives.
			case "aff_list":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<SCSkillLevelAffect>__list = new System.Collections.Generic.List<SCSkillLevelAffect>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Null) {
								__list.Add(null);
								continue;
							}
							// The token just read is treated as the element's ObjectBegin, already
							// consumed. The SCSkillLevelAffect constructor then reads from the
							// first key up to its ObjectEnd, leaving the reader at the next
							// element or at ArrayEnd.
							__list.Add(new SCSkillLevelAffect(__reader));
						}
						// Elements read before an Error token are kept, and [] gives a zero-length
						// array.
						this.aff_list = __list.ToArray();
					}
				}
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	/// <summary>
	/// スキルの効果
	/// </summary>
	public class SCSkillLevelAffect {
		/// <summary>
		/// スキル効果タイプ(affect_type). 1～7はサーバーのSKILL_LEVEL_AFFECT_*と同じ
		/// </summary>
		public enum Type {
			/// <summary>
			/// SECRET_ART takes its value from a server-side constant instead of a literal, so it
			/// always equals that constant. affect_type is a plain int, so comparing the two needs
			/// a cast.
			/// </summary>
			SECRET_ART = Peltevex.Server.Define.Game.SKILL_LEVEL_AFFECT_MP_REDUCE,	// 秘術の秘式(消費MPを下げる)
		}
		/// <summary>
		/// スキル効果タイプ
		/// </summary>
		public int affect_type/* 0 */;
		/// <summary>
		/// パラメータ1
		/// </summary>
		public int param1/* 0 */;
		/// <summary>
		/// パラメータ2
		/// </summary>
		public int param2/* 0 */;
		

		// --- Constructor
		public SCSkillLevelAffect()
		{
		}

		// --- Constructor
		public SCSkillLevelAffect(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves affect_type, param1 and param2 at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// All three keys are ints. A missing param stays 0, and a repeated key keeps its last
			// value.
			switch(__key) {
			case "affect_type":
				this.affect_type = __reader.GetToken().Int/* 0 */;
				break;
			case "param1":
				this.param1 = __reader.GetToken().Int/* 0 */;
				break;
			case "param2":
				this.param2 = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}

namespace Peltevex.Http.DevilSkill
{
	/// <summary>
	/// パッシブスキル
	/// </summary>
	public class SCSkillLevelPassive {
		/// <summary>
		/// 必要なポイント
		/// </summary>
		public int need_point/* 0 */;
		/// <summary>
		/// スキルレベル
		/// </summary>
		public int level/* 0 */;
		/// <summary>
		/// 効果対象となったスキルID
		/// </summary>
		public int aff_skill_id/* 0 */;
		

		// --- Constructor
		public SCSkillLevelPassive()
		{
		}

		// --- Constructor
		public SCSkillLevelPassive(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves need_point, level and aff_skill_id at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// Unlike SCSkillLevel, this shape carries a single aff_skill_id int instead of an
			// effect list.
			switch(__key) {
			case "need_point":
				this.need_point = __reader.GetToken().Int/* 0 */;
				break;
			case "level":
				this.level = __reader.GetToken().Int/* 0 */;
				break;
			case "aff_skill_id":
				this.aff_skill_id = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
