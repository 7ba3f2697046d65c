/*
 * Reads passive-skill data from a JSON response into objects whose numbers are kept in CodeStage
 * anti-cheat obscured types, and can also fill the same objects from parallel source objects
 * through CopyFrom. Every class follows one path: its reader constructor pulls tokens, skips an
 * opening ObjectBegin, stops at ObjectEnd, and passes each key to __parseResponse. That method
 * reads the value and stores it in a field, calling the nested classes' reader constructors for
 * sub-objects and array elements. All classes share one reader position, so each nested
 * constructor must consume tokens up to its own ObjectEnd before the caller reads its next key.
 * SCObsPassive adds lookups into its "other" list by numeric type.
 */
namespace Peltevex.Http.DevilSkill {
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.HttpRequest;

///	SCObsPassive used for parsing http response
///	SCObsPassive used for parsing http response
public class SCObsPassive {

	/// <summary>
	/// Each field stays null when its key is absent, and an array field also stays null when the
	/// value is not a JSON array; array fields keep JSON nulls as null entries.
	/// </summary>
	public SCObsPsvResist[]		resist					;
	public SCObsPsvBoost[]			boost						;
	public SCObsPsvUp					up							;
	public SCObsPsvRateUp					rate_up							;
	public SCObsPsvDamage					damage							;
	public SCObsPsvAvoid[]			avoid						;
	public SCObsPsvCond					cond							;
	public SCPsvGD					gd							;
	public SCObsPsvPenetResist					penet_resist							;
	public SCObsPsvPressBreakBonus					press_break_bonus							;
	public SCObsPsvAlivePnt					alive_pnt							;
	public SCObsPsvDuringState					during_state							;
	public SCObsSkillLevelPassive[]			skl_levels						;
	public SCObsPsvOther[]			other						;


	///	don't use this constructor.
	public	SCObsPassive() {
	}


	public	SCObsPassive( TALVORA.Common.Json.Reader __reader )
	{
		// With a null reader every field keeps its default, the same as the parameterless
		// constructor.
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			// ObjectBegin is skipped in both calling situations. A keyed sub-object arrives with
			// its brace still unread, while an array element arrives with the brace already read
			// by the array loop, so the first token here is then a key.
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			// Every other token is taken as a key, and __parseResponse must consume exactly that
			// key's value. Otherwise the next GetToken would land inside the value rather than on
			// the next key or the closing ObjectEnd.
			__parseResponse(t.GetString(), __reader);
		}
	}


	/// <summary>
	/// Virtual, so a derived class can override it to handle keys of its own; the default case
	/// keeps unknown keys from desynchronising the reader.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "resist":
				{
				// Array pattern used for every array key: an ArrayEnd or Error token as the value
				// leaves the field unchanged, and only ArrayBegin builds a new list. For example [
				// {...}, null ] yields ArrayBegin, then ObjectBegin (the element constructor reads
				// through its ObjectEnd), then Null (a null entry), then ArrayEnd, giving an array
				// of length 2 whose second slot is null.
				Token token = __reader.GetToken();
				// This break leaves the switch, so nothing is assigned and the field keeps
				// whatever it held before.
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<SCObsPsvResist>();
					for (; ; ) {
						// This reads each element's first token. For an object element it is the
						// ObjectBegin, which is why the element constructor starts directly at a
						// key.
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						if (token.type == Token.Type.Null) {
							__list.Add(null);
						} else {
						__list.Add( new SCObsPsvResist( __reader ) );
						}
					}
					// Replaces the whole array, so a second "resist" key in the same object
					// discards the first one's elements.
					resist = __list.ToArray();
				}
				}		break;
			case "boost":
				{
				// Same array handling as "resist", building SCObsPsvBoost elements.
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<SCObsPsvBoost>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						if (token.type == Token.Type.Null) {
							__list.Add(null);
						} else {
						__list.Add( new SCObsPsvBoost( __reader ) );
						}
					}
					boost = __list.ToArray();
				}
				}		break;
			case "up":
				{
				// For object-valued keys the nested constructor reads the opening brace itself and
				// stops after the matching ObjectEnd.
				up = new SCObsPsvUp( __reader );
				}		break;
			case "rate_up":
				{
				rate_up = new SCObsPsvRateUp( __reader );
				}		break;
			case "damage":
				{
				damage = new SCObsPsvDamage( __reader );
				}		break;
			case "avoid":
				{
				// Same array handling as "resist", building SCObsPsvAvoid elements.
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<SCObsPsvAvoid>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						if (token.type == Token.Type.Null) {
							__list.Add(null);
						} else {
						__list.Add( new SCObsPsvAvoid( __reader ) );
						}
					}
					avoid = __list.ToArray();
				}
				}		break;
			case "cond":
				{
				cond = new SCObsPsvCond( __reader );
				}		break;
			case "gd":
				{
				gd = new SCPsvGD( __reader );
				}		break;
			case "penet_resist":
				{
				penet_resist = new SCObsPsvPenetResist( __reader );
				}		break;
			case "press_break_bonus":
				{
				press_break_bonus = new SCObsPsvPressBreakBonus( __reader );
				}		break;
			case "alive_pnt":
				{
				alive_pnt = new SCObsPsvAlivePnt( __reader );
				}		break;
			case "during_state":
				{
				during_state = new SCObsPsvDuringState( __reader );
				}		break;
			case "skl_levels":
				{
				// Same array handling as "resist", building SCObsSkillLevelPassive elements.
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<SCObsSkillLevelPassive>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						if (token.type == Token.Type.Null) {
							__list.Add(null);
						} else {
						__list.Add( new SCObsSkillLevelPassive( __reader ) );
						}
					}
					skl_levels = __list.ToArray();
				}
				}		break;
			case "other":
				{
				// Same array handling as "resist", building SCObsPsvOther elements; the GetOther
				// methods below search this array.
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<SCObsPsvOther>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						if (token.type == Token.Type.Null) {
							__list.Add(null);
						} else {
						__list.Add( new SCObsPsvOther( __reader ) );
						}
					}
					other = __list.ToArray();
				}
				}		break;
			default:
				// Consumes the whole value of an unrecognised key, whether scalar, object or
				// array, so the next token is again a key.
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// Array.Find searches linearly and takes the first element whose type matches, so duplicate
	/// types resolve to the earliest one. A null array or no match gives 0, the same as a stored
	/// value of 0. Example: with other = [{type 3, value 120.5}], GetOtherValue(3) returns 120.5
	/// and GetOtherValue(4) returns 0.
	/// </summary>
	public	float	GetOtherValue(  int	type 	)
	{
		if (other == null)		return 0;
		var elm = System.Array.Find(other, (SCObsPsvOther objElm) => objElm.type == type);
		if (elm == null)		return 0;
		// The obscured value is converted to a plain float on return.
		return elm.value;
	}

	public	float	GetOtherFloat(  int	type 	)
	{
		return GetOtherValue(type);
	}

	/// <summary>
	/// The cast truncates toward zero: 120.5 gives 120 and -2.9 gives -2.
	/// </summary>
	public	int	GetOtherInt(  int	type 	)
	{
		return (int)GetOtherValue(type);
	}

	/// <summary>
	/// Any nonzero value, including 0.5, counts as true; a missing type counts as false.
	/// </summary>
	public	bool	GetOtherBool(  int	type 	)
	{
		return GetOtherValue(type) != 0;
	}

	/// <summary>
	/// Reads the entry with type 3 through GetOtherInt and narrows it to short. In an unchecked
	/// context a value outside -32768..32767 wraps, so 40000 becomes -25536.
	/// </summary>
	public	short	RessurectHP(  				)
	{
		return (short)GetOtherInt(3 );
	}


	/// <summary>
	/// Copies field by field from the source; a field is overwritten only when the source's field
	/// is non-null, so null source fields leave this object's current values in place.
	/// </summary>
	public	void	CopyFrom(  SCPassive src 	)
	{
		if (src.resist != null) {
			// A new array of the source's length is allocated, so the two objects never share an
			// array.
			resist = new SCObsPsvResist[src.resist.Length];
			for (int i = 0, n = src.resist.Length; i < n; ++i) {
			// Each element is a new instance filled by its own CopyFrom, so this object's elements
			// are not the source's element objects.
			resist[i] = new SCObsPsvResist();
			resist[i].CopyFrom(src.resist[i]);
			}
		}
		if (src.boost != null) {
			boost = new SCObsPsvBoost[src.boost.Length];
			for (int i = 0, n = src.boost.Length; i < n; ++i) {
			boost[i] = new SCObsPsvBoost();
			boost[i].CopyFrom(src.boost[i]);
			}
		}
		if (src.up != null) {
			up = new SCObsPsvUp();
			up.CopyFrom(src.up);
		}
		if (src.rate_up != null) {
			rate_up = new SCObsPsvRateUp();
			rate_up.CopyFrom(src.rate_up);
		}
		if (src.damage != null) {
			damage = new SCObsPsvDamage();
			damage.CopyFrom(src.damage);
		}
		if (src.avoid != null) {
			avoid = new SCObsPsvAvoid[src.avoid.Length];
			for (int i = 0, n = src.avoid.Length; i < n; ++i) {
			avoid[i] = new SCObsPsvAvoid();
			avoid[i].CopyFrom(src.avoid[i]);
			}
		}
		if (src.penet_resist != null) {
			penet_resist = new SCObsPsvPenetResist();
			penet_resist.CopyFrom(src.penet_resist);
		}
		if (src.press_break_bonus != null) {
			press_break_bonus = new SCObsPsvPressBreakBonus();
			press_break_bonus.CopyFrom(src.press_break_bonus);
		}
		if (src.cond != null) {
			cond = new SCObsPsvCond();
			cond.CopyFrom(src.cond);
		}
		if (src.alive_pnt != null) {
			alive_pnt = new SCObsPsvAlivePnt();
			alive_pnt.CopyFrom(src.alive_pnt);
		}
		if (src.during_state != null) {
			during_state = new SCObsPsvDuringState();
			during_state.CopyFrom(src.during_state);
		}
		if (src.other != null) {
			other = new SCObsPsvOther[src.other.Length];
			for (int i = 0, n = src.other.Length; i < n; ++i) {
			other[i] = new SCObsPsvOther();
			other[i].CopyFrom(src.other[i]);
			}
		}
		if (src.skl_levels != null) {
			skl_levels = new SCObsSkillLevelPassive[src.skl_levels.Length];
			for (int i = 0, n = src.skl_levels.Length; i < n; ++i) {
			skl_levels[i] = new SCObsSkillLevelPassive();
			skl_levels[i].CopyFrom(src.skl_levels[i]);
			}
		}
	}
}

///	SCObsPsvAlivePnt used for parsing http response
///	SCObsPsvAlivePnt used for parsing http response
public class SCObsPsvAlivePnt {

	/// <summary>
	/// target and attr hold one number each; bad and good hold lists of numbers.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte target							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[]		bad						;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[]		good						;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte attr							;


	///	don't use this constructor.
	public	SCObsPsvAlivePnt() {
	}


	/// <summary>
	/// Same token loop as SCObsPassive; it ends once its own ObjectEnd has been consumed.
	/// </summary>
	public	SCObsPsvAlivePnt( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "target":
				{
				// Exactly one token is read as the value, and its Sbyte conversion is stored in
				// the obscured field.
				target = __reader.GetToken().Sbyte;
				}		break;
			case "bad":
				{
				// For number arrays, each element token is converted directly with Sbyte. There is
				// no Null branch as in the object arrays, so every token up to ArrayEnd becomes a
				// value.
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						__list.Add( token.Sbyte );
					}
					// Replaces the array only when the value began with ArrayBegin; an empty JSON
					// array yields a zero-length array, not null.
					bad = __list.ToArray();
				}
				}		break;
			case "good":
				{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						__list.Add( token.Sbyte );
					}
					good = __list.ToArray();
				}
				}		break;
			case "attr":
				{
				attr = __reader.GetToken().Sbyte;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// target and attr are always assigned; bad and good are copied into new arrays only when the
	/// source's array is non-null, otherwise the current arrays remain.
	/// </summary>
	public	void	CopyFrom(  SCPsvAlivePnt src 	)
	{
		target = src.target;
		if (src.bad != null) {
			bad = new CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[src.bad.Length];
			for (int i = 0, n = src.bad.Length; i < n; ++i) {
			bad[i] = src.bad[i];
			}
		}
		if (src.good != null) {
			good = new CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[src.good.Length];
			for (int i = 0, n = src.good.Length; i < n; ++i) {
			good[i] = src.good[i];
			}
		}
		attr = src.attr;
	}
}

///	SCObsPsvAvoid used for parsing http response
///	SCObsPsvAvoid used for parsing http response
public class SCObsPsvAvoid {

	/// <summary>
	/// A pair of small numbers read from one JSON object.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte rate							;


	///	don't use this constructor.
	public	SCObsPsvAvoid() {
	}


	public	SCObsPsvAvoid( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	/// <summary>
	/// Reads "type" and "rate" as sbyte tokens; any other key is skipped.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "type":
				{
				type = __reader.GetToken().Sbyte;
				}		break;
			case "rate":
				{
				rate = __reader.GetToken().Sbyte;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// Assigns both fields from the source; nothing is kept from before.
	/// </summary>
	public	void	CopyFrom(  SCPsvAvoid src 	)
	{
		type = src.type;
		rate = src.rate;
	}
}

///	SCObsPsvBoost used for parsing http response
///	SCObsPsvBoost used for parsing http response
public class SCObsPsvBoost {

	/// <summary>
	/// attr is read as sbyte and rate as short, so rate can hold values beyond the sbyte range
	/// -128..127.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte attr							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredShort rate							;


	///	don't use this constructor.
	public	SCObsPsvBoost() {
	}


	public	SCObsPsvBoost( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "attr":
				{
				attr = __reader.GetToken().Sbyte;
				}		break;
			case "rate":
				{
				// Uses the Short conversion, unlike the sbyte fields elsewhere in this file.
				rate = __reader.GetToken().Short;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	public	void	CopyFrom(  SCPsvBoost src 	)
	{
		attr = src.attr;
		rate = src.rate;
	}
}

///	SCObsPsvCond used for parsing http response
///	SCObsPsvCond used for parsing http response
public class SCObsPsvCond {

	/// <summary>
	/// Three groups of settings (attack, damage, timing); each group has a type or selector fields
	/// read as sbyte, an effect read as byte, and a value read as int.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte attack_type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte attack_effect							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt attack_value							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte damage_type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte damage_effect							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt damage_value							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte timing_type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte timing_target							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte timing_conditions							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte timing_effect							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt timing_value							;


	///	don't use this constructor.
	public	SCObsPsvCond() {
	}


	public	SCObsPsvCond( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	/// <summary>
	/// Each of the eleven keys maps to one field with its own token conversion; unknown keys are
	/// skipped.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "attack_type":
				{
				attack_type = __reader.GetToken().Sbyte;
				}		break;
			case "attack_effect":
				{
				attack_effect = __reader.GetToken().Byte;
				}		break;
			case "attack_value":
				{
				attack_value = __reader.GetToken().Int;
				}		break;
			case "damage_type":
				{
				damage_type = __reader.GetToken().Sbyte;
				}		break;
			case "damage_effect":
				{
				damage_effect = __reader.GetToken().Byte;
				}		break;
			case "damage_value":
				{
				damage_value = __reader.GetToken().Int;
				}		break;
			case "timing_type":
				{
				timing_type = __reader.GetToken().Sbyte;
				}		break;
			case "timing_target":
				{
				timing_target = __reader.GetToken().Sbyte;
				}		break;
			case "timing_conditions":
				{
				timing_conditions = __reader.GetToken().Sbyte;
				}		break;
			case "timing_effect":
				{
				timing_effect = __reader.GetToken().Byte;
				}		break;
			case "timing_value":
				{
				timing_value = __reader.GetToken().Int;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// Overwrites all eleven fields from the source, so this object ends with exactly the source's
	/// values.
	/// </summary>
	public	void	CopyFrom(  SCPsvCond src 	)
	{
		attack_type = src.attack_type;
		attack_effect = src.attack_effect;
		attack_value = src.attack_value;
		damage_type = src.damage_type;
		damage_effect = src.damage_effect;
		damage_value = src.damage_value;
		timing_type = src.timing_type;
		timing_target = src.timing_target;
		timing_conditions = src.timing_conditions;
		timing_effect = src.timing_effect;
		timing_value = src.timing_value;
	}
}

///	SCObsPsvDamage used for parsing http response
///	SCObsPsvDamage used for parsing http response
public class SCObsPsvDamage {

	/// <summary>
	/// up_rate and cut_rate are floats, read with the Float conversion, each paired with an sbyte
	/// type selector.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte up_type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat up_rate							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte cut_type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat cut_rate							;


	///	don't use this constructor.
	public	SCObsPsvDamage() {
	}


	public	SCObsPsvDamage( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "up_type":
				{
				up_type = __reader.GetToken().Sbyte;
				}		break;
			case "up_rate":
				{
				up_rate = __reader.GetToken().Float;
				}		break;
			case "cut_type":
				{
				cut_type = __reader.GetToken().Sbyte;
				}		break;
			case "cut_rate":
				{
				cut_rate = __reader.GetToken().Float;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// Assigns all four fields from the source.
	/// </summary>
	public	void	CopyFrom(  SCPsvDamage src 	)
	{
		up_type = src.up_type;
		up_rate = src.up_rate;
		cut_type = src.cut_type;
		cut_rate = src.cut_rate;
	}
}

///	SCObsPsvDuringState used for parsing http response
///	SCObsPsvDuringState used for parsing http response
public class SCObsPsvDuringState {

	/// <summary>
	/// Same shape as SCObsPsvAlivePnt, except that the fourth field is an int skill_id instead of
	/// an sbyte attr.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte target							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[]		bad						;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[]		good						;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt skill_id							;


	///	don't use this constructor.
	public	SCObsPsvDuringState() {
	}


	public	SCObsPsvDuringState( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	/// <summary>
	/// Reads bad and good with the number-array pattern used in SCObsPsvAlivePnt, and skill_id as
	/// an int token.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "target":
				{
				target = __reader.GetToken().Sbyte;
				}		break;
			case "bad":
				{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						__list.Add( token.Sbyte );
					}
					bad = __list.ToArray();
				}
				}		break;
			case "good":
				{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ArrayEnd)		break;
				if (token.type == Token.Type.Error)			break;
				if (token.type == Token.Type.ArrayBegin) {
					var __list = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte>();
					for (; ; ) {
						token = __reader.GetToken();
						if (token.type == Token.Type.ArrayEnd)		break;
						if (token.type == Token.Type.Error)			break;
						__list.Add( token.Sbyte );
					}
					good = __list.ToArray();
				}
				}		break;
			case "skill_id":
				{
				skill_id = __reader.GetToken().Int;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// target and skill_id are always assigned; each array is copied into a new array only when the
	/// source's array is non-null.
	/// </summary>
	public	void	CopyFrom(  SCPsvDuringState src 	)
	{
		target = src.target;
		if (src.bad != null) {
			bad = new CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[src.bad.Length];
			for (int i = 0, n = src.bad.Length; i < n; ++i) {
			bad[i] = src.bad[i];
			}
		}
		if (src.good != null) {
			good = new CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte[src.good.Length];
			for (int i = 0, n = src.good.Length; i < n; ++i) {
			good[i] = src.good[i];
			}
		}
		skill_id = src.skill_id;
	}
}

///	SCObsPsvOther used for parsing http response
///	SCObsPsvOther used for parsing http response
public class SCObsPsvOther {

	/// <summary>
	/// A type and value pair; GetOtherValue matches type against the requested number and returns
	/// value.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type							;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat value							;


	///	don't use this constructor.
	public	SCObsPsvOther() {
	}


	public	SCObsPsvOther( TALVORA.Common.Json.Reader __reader )
	{
		if (__reader == null)		return;

		for (; ; )
		{
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)		continue;
			if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)		break;
			__parseResponse(t.GetString(), __reader);
		}
	}


	/// <summary>
	/// type is read as int and value as float, so a value such as 120.5 keeps its fraction until
	/// GetOtherInt truncates it.
	/// </summary>
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
	{
		switch(__key)
		{
			case "type":
				{
				type = __reader.GetToken().Int;
				}		break;
			case "value":
				{
				value = __reader.GetToken().Float;
				}		break;
			default:
				__reader.SkipValue();
				break;
		}
	}


	/// <summary>
	/// Assigns both fields from the source.
	/// </summary>
	public	void	CopyFrom(  SCPsvOther src 	)
	{
		type = src.type;
		value = src.value;
	}
}

}
