/*
 * Holds one active skill's parameters as read from a JSON response, with numeric fields kept in
 * Obscured wrapper types and converted by explicit casts. The reader constructor walks the
 * object's keys and passes each to __parseResponse. That method fills the scalar fields, builds
 * the skl_levels and other arrays, and hands nested objects to the SCObs* constructors, which read
 * from the same reader. The query members read these fields: the target predicates compare target
 * with SCActive.Target, the GetOther* family looks up entries of other by type, and GetCalcCost
 * lowers an MP cost using skl_levels. CopyTo and CopyFrom move the data to and from the plain
 * SCActive form.
 */
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Http;
using OHTTP = Peltevex.Http;
using TALVORA.Common;
using TALVORA;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill
{
public class SCObsActive
{
	/// <summary>
	/// 消費タイプ(cost_type). サーバーのSKILL_COST_TYPE_*と同じ番号.
	/// </summary>
	public static class CostType
	{
		/// <summary>
		/// Byte copies of the server cost-type numbers. GetCalcCost compares cost_type against MP
		/// and MPRATIO only, so the other two kinds always get the raw cost.
		/// </summary>
		public const byte MP		= (byte)Peltevex.Server.Define.Game.SKILL_COST_TYPE_MP;			// MP
		public const byte PRAYGP	= (byte)Peltevex.Server.Define.Game.SKILL_COST_TYPE_HP;			// HP
		public const byte MPRATIO	= (byte)Peltevex.Server.Define.Game.SKILL_COST_TYPE_MP_PERCENT;	// MP割合
		public const byte HPRATIO	= (byte)Peltevex.Server.Define.Game.SKILL_COST_TYPE_HP_PERCENT;	// HP割合
	}

	/// <summary>
	/// 対象タイプ(target). 番号はSCActive.Targetと同じ.
	/// </summary>
	public enum TargetValue
	{
		/// <summary>
		/// Each value is the matching SCActive.Target number cast to int, so the target byte lines
		/// up with these members.
		/// </summary>
		Enemy		= (int)SCActive.Target.ENEMY_S,	// 敵特定
		EnemysOnly	= (int)SCActive.Target.ENEMY_R,	// 敵ランダム
		Enemys		= (int)SCActive.Target.ENEMY_A,	// 敵全体
		Player		= (int)SCActive.Target.PARTY_S,	// 味方特定
		PlayersOnly	= (int)SCActive.Target.PARTY_R,	// 味方ランダム
		Players		= (int)SCActive.Target.PARTY_A,	// 味方全員
		Drain		= (int)SCActive.Target.OWN,		// 自分
	}

	public ObscuredByte					type;	/* アクティブスキルタイプ */
	public ObscuredByte					category;	/* 物理(1)・魔法(2)・システム(0) */
	public ObscuredByte					attr;	/* 属性（炎4、氷3、雷2、風5、無属性0、闇素質6） */
	/// <summary>
	/// Compared as a byte against SCActive.Target by every IsTarget* property below.
	/// </summary>
	public ObscuredByte					target;	/* 対象タイプ */
	public ObscuredByte					hit_min;	/* 攻撃回数Min */
	public ObscuredByte					hit_max;	/* 攻撃回数Max */
	/// <summary>
	/// Chooses the branch in GetCalcCost; only the MP kind can be reduced there.
	/// </summary>
	public ObscuredByte					cost_type;	/* コストタイプ（HP 1/MP 0/override2） */
	public ObscuredShort				cost;	/* 消費コスト */
	public ObscuredSByte					use_limit_count;	/* 使用制限回数 */
	public ObscuredBool					pvp_disabled;	/* PVP無効（自分からも選択できない） */
	/// <summary>
	/// sp_idx and next_skill start at -1 and keep that value when the JSON lacks the key, because
	/// __parseResponse assigns only the keys it meets. The other fields default to zero, false or
	/// null.
	/// </summary>
	public ObscuredInt					sp_idx = -1;	/* 必殺名表示用インデックス */
	public ObscuredInt					next_skill = -1;	/* 次の行動に選択が必須になるスキルのインデックス */
	public ObscuredInt					anim_type;	/* アニメタイプ */
	public string				invoke_effect;	/* 発動エフェクト */
	public string				world_effect;	/* 効果範囲エフェクト */
	public int				hit_effect_type;	/* ヒットエフェクト表示方法 0:対象へ 1: */
	public string				hit_effect;	/* ヒットエフェクト */
	public string				se_invoke;	/* 発動SE */
	public string				se_hit;	/* 命中SE */
	public string				se_world;	/* 効果範囲SE */
	/// <summary>
	/// Searched by level in GetCalcCost. Entries are null where the JSON array held null.
	/// </summary>
	public SCObsSkillLevel[]				skl_levels;	/* スキルレベルごとの念動力消費量 */
	/// <summary>
	/// IsDamage is true exactly when this is non-null, that is, when the JSON carried a damage key.
	/// </summary>
	public SCObsAtvDamage							damage;	/* ダメージパラメータ */
	public SCObsAtvHeal							heal;	/* 回復パラメータ */
	public SCObsAtvBuff							buff;	/* 能力変更パラメータ */
	public SCObsAtvGood							good;	/* 状態付加パラメータ良 */
	public SCObsAtvGoodCancel							good_cancel;	/* 状態付加パラメータ解除 */
	public SCObsAtvBad							bad;	/* 状態付加パラメータ悪 */
	public SCObsAtvBadResist							bad_resist;	/* 状態抵抗パラメータ */
	/// <summary>
	/// Looked up by type through GetOtherValue. When two entries share a type, only the first is
	/// read.
	/// </summary>
	public SCObsAtvOther[]							other;	/* その他パラメータ。（配列なのは連結させる場合があるから） */


public SCObsActive(){}

/// <summary>
/// Reads one JSON object from the reader. Each key token is passed to __parseResponse, which must
/// consume exactly that key's value, so the next token read here is the next key or the closing
/// brace.
/// </summary>
public SCObsActive(TALVORA.Common.Json.Reader __reader)
{
	// A null reader yields an instance whose fields all keep their defaults.
	if ( __reader == null)return;

	while(true)
	{
		var _token = __reader.GetToken();
		if (_token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
		{
			// The opening brace is skipped, so the reader may be positioned either on it or just
			// after it, as it is when the array loops below call element constructors.
			continue;
		}
		else if (_token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
		{
			break;
		}
		
		// Any token that is not a brace is taken as a key name.
		__parseResponse(_token.GetString(), __reader);
	}
}

/// <summary>
/// Dispatches on the key and reads that key's value from the reader. Because it is virtual and is
/// called from the constructor, an override runs before a derived class's constructor body.
/// </summary>
protected virtual void __parseResponse(string __key,  TALVORA.Common.Json.Reader __reader)
{
    switch (__key)
    {
		case "type":
			type = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "category":
			category = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "attr":
			attr = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "target":
			target = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "hit_min":
			hit_min = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "hit_max":
			hit_max = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "cost_type":
			cost_type = (ObscuredByte)__reader.GetToken().Byte;	break;
		case "cost":
			cost = (ObscuredShort)__reader.GetToken().Short;	break;
		case "use_limit_count":
			use_limit_count = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "pvp_disabled":
			pvp_disabled = (ObscuredBool)__reader.GetToken().Bool;	break;
		case "sp_idx":
			sp_idx = (ObscuredInt)__reader.GetToken().Int;	break;
		case "next_skill":
			next_skill = (ObscuredInt)__reader.GetToken().Int;	break;
		case "anim_type":
			anim_type = (ObscuredInt)__reader.GetToken().Int;	break;
		case "invoke_effect":
			invoke_effect = __reader.GetToken().String;		break;
		case "world_effect":
			world_effect = __reader.GetToken().String;		break;
		case "hit_effect_type":
			hit_effect_type = __reader.GetToken().Int;	break;
		case "hit_effect":
			hit_effect = __reader.GetToken().String;		break;
		case "se_invoke":
			se_invoke = __reader.GetToken().String;		break;
		case "se_hit":
			se_hit = __reader.GetToken().String;		break;
		case "se_world":
			se_world = __reader.GetToken().String;		break;
		// A first token of ArrayEnd or End leaves skl_levels unchanged. So does any other
		// non-array token, such as null, since only ArrayBegin enters the loop.
		case "skl_levels":{
			var _token = __reader.GetToken();
			if ((_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) || (_token.type == TALVORA.Common.Json.Token.Type.End)) break;
			if (_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
			{
				List<SCObsSkillLevel> _list = new List<SCObsSkillLevel>();
				while(true)
				{
					_token = __reader.GetToken();
					// Each element's first token has already been read at this point. Null
					// elements are stored as null, and any other element is parsed by
					// SCObsSkillLevel from the tokens that follow.
					if ((_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) || (_token.type == TALVORA.Common.Json.Token.Type.End)) break;
					if (_token.type == TALVORA.Common.Json.Token.Type.Null){_list.Add(null);continue;}
					_list.Add(new SCObsSkillLevel(__reader));
				}
				// The field is replaced only after the closing bracket. An empty JSON array gives
				// a zero-length array, not null.
				skl_levels = _list.ToArray();
			}
			break;
			}
		case "damage":
			damage = new SCObsAtvDamage(__reader);	break;
		case "heal":
			heal = new SCObsAtvHeal(__reader);	break;
		case "buff":
			buff = new SCObsAtvBuff(__reader);	break;
		case "good":
			good = new SCObsAtvGood(__reader);	break;
		case "good_cancel":
			good_cancel = new SCObsAtvGoodCancel(__reader);	break;
		case "bad":
			bad = new SCObsAtvBad(__reader);	break;
		case "bad_resist":
			bad_resist = new SCObsAtvBadResist(__reader);	break;
		// Same array handling as skl_levels, producing the list that GetOtherValue searches.
		case "other":{
			var _token = __reader.GetToken();
			if ((_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) || (_token.type == TALVORA.Common.Json.Token.Type.End)) break;
			if (_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
			{
				List<SCObsAtvOther> _list = new List<SCObsAtvOther>();
				while(true)
				{
					_token = __reader.GetToken();
					if ((_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) || (_token.type == TALVORA.Common.Json.Token.Type.End)) break;
					if (_token.type == TALVORA.Common.Json.Token.Type.Null){_list.Add(null);continue;}
					_list.Add(new SCObsAtvOther(__reader));
				}
				other = _list.ToArray();
			}
			break;
			}
    default:
        // Unknown keys have their whole value skipped, so extra server fields do not shift the
        // keys that follow.
        __reader.SkipValue();
        break;
    }
}

// Clone
public SCObsActive Clone()
{
	// Shallow copy: the clone shares skl_levels, other and the nested parameter objects with this
	// instance, so changing one of those affects both.
	return (SCObsActive)MemberwiseClone();
}


// 必要に応じて拡張メソッドを定義
	public bool IsTargetPartRandom
	{
		get
		{
			// The target is cast to byte before the comparison. The Random, All and Single groups
			// below combine these single checks.
			return (byte)target == (byte)SCActive.Target.PARTY_R;
		}
	}
	public bool IsTargetPartAll
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.PARTY_A;
		}
	}
	public bool IsTargetPartSingle
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.PARTY_S;
		}
	}
	public bool IsTargetOwn
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.OWN;
		}
	}
	public bool IsTargetEnemyRandom
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.ENEMY_R;
		}
	}
	public bool IsTargetEnemyAll
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.ENEMY_A;
		}
	}
	public bool IsTargetEnemySingle
	{
		get
		{
			return (byte)target == (byte)SCActive.Target.ENEMY_S;
		}
	}
	public bool IsTargetRandom
	{
		get
		{
			return IsTargetEnemyRandom || IsTargetPartRandom;
		}
	}
	public bool IsTargetAll
	{
		get
		{
			return IsTargetEnemyAll || IsTargetPartAll;
		}
	}
	public bool IsTargetSingle
	{
		get
		{
			return IsTargetEnemySingle || IsTargetPartSingle;
		}
	}
	public bool IsTargetEnemy
	{
		get
		{
			return IsTargetEnemyRandom || IsTargetEnemyAll || IsTargetEnemySingle;
		}
	}
	public bool IsTargetPart
	{
		get
		{
			// Anything that is not an enemy target counts here, including OWN and any value
			// outside SCActive.Target.
			return !IsTargetEnemy;
		}
	}

	/// <summary>
	/// パラメータ効果（ドレインや必殺ボーナスなど）を取得する．
	/// なければ 0．
	/// </summary>
	public float GetOtherValue( int type )
	{
		// Returns 0 when other is null or no entry has the requested type. Otherwise, the first
		// entry whose type, cast to int, equals type supplies its value as a float.
		if (other == null)return 0.0f;
		var _otherFind = System.Array.Find( other, (SCObsAtvOther elm) => {return (int)elm.type  == type;} );
		if (_otherFind == null)return 0.0f;
		return (float)_otherFind.value;
	}

	/// <summary>
	/// パラメータ効果（ドレインや必殺ボーナスなど）を取得する．
	/// なければ 0．
	/// </summary>
	public float GetOtherFloat( int type )
	{
		return GetOtherValue( type );
	}

	/// <summary>
	/// パラメータ効果（ドレインや必殺ボーナスなど）を取得する．
	/// なければ 0．
	/// </summary>
	public int GetOtherInt( int type )
	{
		// Truncates toward zero: a stored 12.7 gives 12, and -0.5 gives 0.
		return (int)GetOtherValue( type );
	}

	/// <summary>
	/// パラメータ効果（ドレインや必殺ボーナスなど）を取得する．
	/// なければ 0 なので true が返ることはない．
	/// </summary>
	public bool GetOtherBool( int type )
	{
		// True for any nonzero value, negative ones included. A missing entry reads as 0 and so
		// gives false.
		return GetOtherValue( type ) != 0.0f;
	}

	/// <summary>
	/// HP or MP を与ダメージの比率分だけ回復するか．
	/// </summary>
	public bool IsDrain()
	{
		// Both drain entries are looked up in other by their SCAtvDamage.Type numbers.
		return DrainHP() != 0.0f || DrainMP() != 0.0f;
	}

	/// <summary>
	/// HP を与ダメージの比率分回復．
	/// </summary>
	public float DrainHP()
	{
		return GetOtherFloat( (int)SCAtvDamage.Type.DRAIN_HP );
	}

	/// <summary>
	/// MP を与ダメージの比率分回復．
	/// </summary>

	public float DrainMP()
	{
		return GetOtherFloat( (int)SCAtvDamage.Type.DRAIN_MP );
	}

	/// <summary>
	/// パーセント数値分のダメージを自分に与える．
	/// </summary>
	public int SelfDamagePer()
	{
		// Integer percent taken from the SELF_BAD entry, truncated; 0 when that entry is absent.
		return GetOtherInt( (int)SCAtvDamage.Type.SELF_BAD );
	}

	/// <summary>
	/// 敵全体の分析を表示．
	/// </summary>
	public bool IsAnalyzeAllOpen()
	{
		return GetOtherBool( (int)SCAtvOther.Type.ALL_VIEW );
	}
	/// <summary>
	/// 敵一体の分析を表示．
	/// </summary>
	public bool IsAnalyzeOneOpen()
	{
		return GetOtherBool( (int)SCAtvOther.Type.SINGLE_VIEW );
	}

	/// <summary>
	/// 必殺ボーナス %
	/// </summary>
	public int PressBonus()
	{
		return GetOtherInt( (int)SCAtvOther.Type.PRESS_BONUS );
	}

	/// <summary>
	/// 必殺ダメージ %
	/// </summary>
	public int PressDamage()
	{
		return GetOtherInt( (int)SCAtvOther.Type.PRESS_DAMAGE );
	}

	/// <summary>
	/// ダメージを与えるスキルか．
	/// </summary>
	public bool IsDamage()
	{
		return damage != null;
	}

	/// <summary>
	/// 物理属性か．
	/// </summary>
	public bool IsPhy()
	{
		// A category other than PHYSICAL and MAGIC matches neither this nor IsMag.
		return (byte)category == (byte)SCActive.Category.PHYSICAL;
	}

	/// <summary>
	/// 魔法属性か．
	/// </summary>
	public bool IsMag()
	{
		return (byte)category == (byte)SCActive.Category.MAGIC;
	}

	/// <summary>
	/// 戦闘不能回復かどうか．
	/// </summary>
	public bool IsRessurect()
	{
		// Only a positive ressurect value counts. Ressucert returns the raw value, which may be
		// zero or negative.
		if ( heal != null ){
			return (sbyte)heal.ressurect > 0;
		}
		return false;
	}

	/// <summary>
	/// 戦闘不能回復の種類．
	/// </summary>

	public sbyte Ressucert()
	{
		if ( heal != null ){
			return (sbyte)heal.ressurect;
		}
		return 0;
	}

	/// <summary>
	/// バッドステータス攻撃かどうか．
	/// </summary>
	public bool IsBad()
	{
		if ( bad == null ) return false;
		// Any one of the six rates above zero makes this a bad-status attack; zero or negative
		// rates do not.
		if ( (float)bad.poison > 0
			||(float)bad.bind > 0
			||(float)bad.charm > 0
			||(float)bad.close > 0
			||(float)bad.curse > 0
			||(float)bad.infirmity > 0 ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// バッドステータス回復かどうか．
	/// </summary>
	public bool IsBadHeal()
	{
		if ( heal == null ) return false;
		// Any single cure flag set is enough.
		if ( (bool)heal.poison
			||(bool)heal.bind
			||(bool)heal.charm
			||(bool)heal.close
			||(bool)heal.curse
			||(bool)heal.infirmity )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 良いステータスの解除か．
	/// </summary>
	public bool IsGoodCancel()
	{
		if ( good_cancel == null ) return false;
		// Any one of the eight cancel flags set is enough.
		if ( (bool)good_cancel.charge_phy
			||(bool)good_cancel.charge_mag
			||(bool)good_cancel.force_cri
			||(bool)good_cancel.repel_phy
			||(bool)good_cancel.repel_mag
			||(bool)good_cancel.barrier
			||(bool)good_cancel.redia
			||(bool)good_cancel.avoid_death )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 現行魔名に合わせたコストを取得する．
	/// </summary>
	public int GetCalcCost(SCSkill scSkill)
	{
		// Only an MP cost, with a non-null scSkill and a non-null skl_levels, is reduced. Every
		// other case, MPRATIO and both HP kinds included, returns cost unchanged.
		int _cost = (short)cost;
		if ( scSkill == null ) return _cost;
		if ((byte)cost_type == CostType.MP || (byte)cost_type == CostType.MPRATIO ){
			if ((byte)cost_type == CostType.MPRATIO ) return _cost;
			// 念動力
			if (skl_levels == null){
				return _cost;
			}
			// 上限
			int _max = 0;
			// Only the first entry whose level equals scSkill.lv is examined; later entries with
			// the same level are ignored. If none matches, _max stays 0.
			foreach( SCObsSkillLevel lv in skl_levels ){
				if ( scSkill.lv != (int)lv.level ){
					continue;
				}

				// A matching level that has no affect list ends the search with no reduction.
				if ( lv.aff_list == null ) {
					break;
				}

				// 秘術の秘式の効果があるなら上限を下げる．
				foreach( SCObsSkillLevelAffect aff in lv.aff_list ){
					if ( (int)aff.affect_type == (int)SCSkillLevelAffect.Type.SECRET_ART ){
						// 上限値は一番高いものを使う．
						_max = Mathf.Max( _max, (int)aff.param1 );
					}
				}
				break;
			}

			// Example: cost 10 with SECRET_ART param1 values of 3 and 5 gives 10 - 5 = 5, while
			// cost 4 with 5 gives 1. Because _max starts at 0, a negative param1 never raises the
			// cost, and a cost of 0 still returns 1 on this path.
			return Mathf.Max( _cost - _max, 1 ); // 1 以下にはならない．
		}
		return _cost;
	}


/// <summary>
/// Copies this instance to the specified destination.
/// </summary>
public void CopyTo( SCActive dst )
{
	// Writes each field to dst as a plain value. Nested objects and arrays are rebuilt as new
	// SCSkillLevel, SCAtv* and array instances, so dst shares no nested object with this instance.
	dst.type = (byte)type;	/* アクティブスキルタイプ */
	dst.category = (byte)category;	/* 物理(1)・魔法(2)・システム(0) */
	dst.attr = (byte)attr;	/* 属性（炎4、氷3、雷2、風5、無属性0、闇素質6） */
	dst.target = (byte)target;	/* 対象タイプ */
	dst.hit_min = (byte)hit_min;	/* 攻撃回数Min */
	dst.hit_max = (byte)hit_max;	/* 攻撃回数Max */
	dst.cost_type = (byte)cost_type;	/* コストタイプ（HP 1/MP 0/override2） */
	dst.cost = (short)cost;	/* 消費コスト */
	dst.use_limit_count = (sbyte)use_limit_count;	/* 使用制限回数 */
	dst.pvp_disabled = (bool)pvp_disabled;	/* PVP無効（自分からも選択できない） */
	dst.sp_idx = (int)sp_idx;	/* 必殺名表示用インデックス */
	dst.next_skill = (int)next_skill;	/* 次の行動に選択が必須になるスキルのインデックス */
	dst.anim_type = (int)anim_type;	/* アニメタイプ */
	dst.invoke_effect = invoke_effect;	/* 発動エフェクト */
	dst.world_effect = world_effect;	/* 効果範囲エフェクト */
	dst.hit_effect_type = hit_effect_type;	/* ヒットエフェクト表示方法 0:対象へ 1: */
	dst.hit_effect = hit_effect;	/* ヒットエフェクト */
	dst.se_invoke = se_invoke;	/* 発動SE */
	dst.se_hit = se_hit;	/* 命中SE */
	dst.se_world = se_world;	/* 効果範囲SE */
	// A null array or object here leaves dst's existing field untouched rather than clearing it.
	if (skl_levels != null)
	{
		dst.skl_levels = new SCSkillLevel[skl_levels.Length];
		for (int i = 0, n = skl_levels.Length; i < n; ++i)
		{
			dst.skl_levels[i] = new SCSkillLevel();
			skl_levels[i].CopyTo( dst.skl_levels[i]);
		}
	}
	if (damage != null)
	{
		dst.damage = new SCAtvDamage();
		damage.CopyTo( dst.damage );
	}
	if (heal != null)
	{
		dst.heal = new SCAtvHeal();
		heal.CopyTo( dst.heal );
	}
	if (buff != null)
	{
		dst.buff = new SCAtvBuff();
		buff.CopyTo( dst.buff );
	}
	if (good != null)
	{
		dst.good = new SCAtvGood();
		good.CopyTo( dst.good );
	}
	if (good_cancel != null)
	{
		dst.good_cancel = new SCAtvGoodCancel();
		good_cancel.CopyTo( dst.good_cancel );
	}
	if (bad != null)
	{
		dst.bad = new SCAtvBad();
		bad.CopyTo( dst.bad );
	}
	if (bad_resist != null)
	{
		dst.bad_resist = new SCAtvBadResist();
		bad_resist.CopyTo( dst.bad_resist );
	}
	if (other != null)
	{
		// Elements are copied by index, so dst gets an array of the same length.
		dst.other = new SCAtvOther[other.Length];
		for (int i = 0, n = other.Length; i < n; ++i)
		{
			dst.other[i] = new SCAtvOther();
			other[i].CopyTo( dst.other[i]);
		}
	}
}

/// <summary>
/// Copies the specified source to this instance.
/// </summary>
public void CopyFrom( SCActive src )
{
	// Mirror of CopyTo: the plain values from src are wrapped into the Obscured types, and nested
	// data is rebuilt as new SCObs* instances.
	type = (ObscuredByte)src.type;	/* アクティブスキルタイプ */
	category = (ObscuredByte)src.category;	/* 物理(1)・魔法(2)・システム(0) */
	attr = (ObscuredByte)src.attr;	/* 属性（炎4、氷3、雷2、風5、無属性0、闇素質6） */
	target = (ObscuredByte)src.target;	/* 対象タイプ */
	hit_min = (ObscuredByte)src.hit_min;	/* 攻撃回数Min */
	hit_max = (ObscuredByte)src.hit_max;	/* 攻撃回数Max */
	cost_type = (ObscuredByte)src.cost_type;	/* コストタイプ（HP 1/MP 0/override2） */
	cost = (ObscuredShort)src.cost;	/* 消費コスト */
	use_limit_count = (ObscuredSByte)src.use_limit_count;	/* 使用制限回数 */
	pvp_disabled = (ObscuredBool)src.pvp_disabled;	/* PVP無効（自分からも選択できない） */
	sp_idx = (ObscuredInt)src.sp_idx;	/* 必殺名表示用インデックス */
	next_skill = (ObscuredInt)src.next_skill;	/* 次の行動に選択が必須になるスキルのインデックス */
	anim_type = (ObscuredInt)src.anim_type;	/* アニメタイプ */
	invoke_effect = src.invoke_effect;	/* 発動エフェクト */
	world_effect = src.world_effect;	/* 効果範囲エフェクト */
	hit_effect_type = src.hit_effect_type;	/* ヒットエフェクト表示方法 0:対象へ 1: */
	hit_effect = src.hit_effect;	/* ヒットエフェクト */
	se_invoke = src.se_invoke;	/* 発動SE */
	se_hit = src.se_hit;	/* 命中SE */
	se_world = src.se_world;	/* 効果範囲SE */
	// As in CopyTo, a null in src keeps this instance's current value.
	if (src.skl_levels != null)
	{
		skl_levels = new SCObsSkillLevel[src.skl_levels.Length];
		for (int i = 0, n = src.skl_levels.Length; i < n; ++i)
		{
			skl_levels[i] = new SCObsSkillLevel();
			skl_levels[i].CopyFrom( src.skl_levels[i]);
		}
	}
	if (src.damage != null)
	{
		damage = new SCObsAtvDamage();
		damage.CopyFrom( src.damage );
	}
	if (src.heal != null)
	{
		heal = new SCObsAtvHeal();
		heal.CopyFrom( src.heal );
	}
	if (src.buff != null)
	{
		buff = new SCObsAtvBuff();
		buff.CopyFrom( src.buff );
	}
	if (src.good != null)
	{
		good = new SCObsAtvGood();
		good.CopyFrom( src.good );
	}
	if (src.good_cancel != null)
	{
		good_cancel = new SCObsAtvGoodCancel();
		good_cancel.CopyFrom( src.good_cancel );
	}
	if (src.bad != null)
	{
		bad = new SCObsAtvBad();
		bad.CopyFrom( src.bad );
	}
	if (src.bad_resist != null)
	{
		bad_resist = new SCObsAtvBadResist();
		bad_resist.CopyFrom( src.bad_resist );
	}
	if (src.other != null)
	{
		other = new SCObsAtvOther[src.other.Length];
		for (int i = 0, n = src.other.Length; i < n; ++i)
		{
			other[i] = new SCObsAtvOther();
			other[i].CopyFrom( src.other[i]);
		}
	}
}


}
} // Peltevex.Http.DevilSkill
