/*
 * Builds skill-data objects from a token stream, storing their values in anti-cheat form, and
 * copies them to and from matching plain types. Each class's Reader constructor walks one JSON
 * object. It skips the opening brace token, hands every key to __parseResponse, and stops at the
 * first closing brace. So a nested object is consumed whole by the constructor of the class that
 * holds it. __parseResponse reads the value for known keys and skips the value of unknown ones,
 * except in SCObsBD, which passes them to its base class. Fields use ObscuredTypes, which keep
 * numbers masked in memory and convert implicitly to and from plain values, so CopyTo and CopyFrom
 * can assign field by field.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
/// <summary>
/// Damage parameters of an active effect; its twelve fields are read from JSON keys of the same
/// names and mirrored one to one with same-named members of SCAtvDamage.
/// </summary>
public class SCObsAtvDamage {
	public ObscuredFloat power;	//威力
	public ObscuredFloat atk_coef;	//対象のAtkにかかる補正率
	public ObscuredSByte atk_s_st;	//補正を掛ける対象ステータス
	public ObscuredFloat atk_s_coef;	//対象のステータスにかかる補正率
	public ObscuredSByte status;
	public ObscuredFloat status_val;
	public ObscuredShort cri;	//クリティカル補正
	public ObscuredFloat hit;	//命中補正
	public ObscuredSByte hit_status;	//状態異常命中補正
	public ObscuredShort fix;	//固定ダメージ
	public ObscuredSByte multi;	//連続攻撃回数
	public ObscuredBool pnt;	//貫通判定

        public SCObsAtvDamage() {
        }
        /// <summary>
        /// A null reader returns at once, leaving every field at zero or false. Otherwise tokens
        /// are consumed up to and including this object's closing brace. Any key absent from the
        /// input also keeps its default.
        /// </summary>
        public SCObsAtvDamage(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        // The opening brace is skipped rather than counted, so no depth is
                        // tracked; the loop relies on __parseResponse consuming each value whole,
                        // nested ones included.
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        // The token is taken as a key; __parseResponse must read exactly one value
                        // after it, so that the next token read here is again a key or the closing
                        // brace.
                        __parseResponse (__token.GetString(), __reader);
                }
        }

        /// <summary>
        /// Virtual so a subclass can handle more keys and fall back here. Matching uses the case
        /// strings, not the field names, so a case string must equal the incoming key exactly.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "power":
                                this.power = __reader.GetToken().Float;
                                break;
                        case "atk_coef":
                                this.atk_coef = __reader.GetToken().Float;
                                break;
                        case "atk_s_st":
                                this.atk_s_st = __reader.GetToken().Sbyte;
                                break;
                        case "atk_s_coef":
                                this.atk_s_coef = __reader.GetToken().Float;
                                break;
                        case "status":
                                this.status = __reader.GetToken().Sbyte;
                                break;
                        case "status_val":
                                this.status_val = __reader.GetToken().Float;
                                break;
                        case "cri":
                                this.cri = __reader.GetToken().Short;
                                break;
                        case "hit":
                                this.hit = __reader.GetToken().Float;
                                break;
                        case "hit_status":
                                this.hit_status = __reader.GetToken().Sbyte;
                                break;
                        case "fix":
                                this.fix = __reader.GetToken().Short;
                                break;
                        case "multi":
                                this.multi = __reader.GetToken().Sbyte;
                                break;
                        case "pnt":
                                this.pnt = __reader.GetToken().Bool;
                                break;
                        // An unknown key has its value skipped, so a payload with extra keys still
                        // parses and the stream stays aligned on the next key.
                        default:
                                __reader.SkipValue();
                                break;
                }
        }public void CopyTo(SCAtvDamage dst) {
		dst.power = power;
		dst.atk_coef = atk_coef;
		dst.atk_s_coef = atk_s_coef;
		dst.atk_s_st = atk_s_st;
		dst.status = status;
		dst.status_val = status_val;
		dst.cri = cri;
		dst.hit = hit;
		dst.hit_status = hit_status;
		dst.fix = fix;
		dst.multi = multi;
		dst.pnt = pnt;
	}

	/// <summary>
	/// The (sbyte) casts narrow the source value before it is wrapped. For an integral source
	/// outside -128..127, an unchecked cast keeps only the low 8 bits, so 200 would become -56.
	/// </summary>
	public void CopyFrom(SCAtvDamage src) {
		power = src.power;
		atk_coef = src.atk_coef;
		atk_s_coef = src.atk_s_coef;
		atk_s_st = (sbyte)src.atk_s_st;
		status = (sbyte)src.status;
		status_val = src.status_val;
		cri = src.cri;
		hit = src.hit;
		hit_status = src.hit_status;
		fix = src.fix;
		multi = (sbyte)src.multi;
		pnt = src.pnt;
	}
}

/// <summary>
/// Nine fields read from same-named keys and mirrored with SCAtvGood; charge_phy and charge_mag are
/// shorts, the rest sbytes or flags.
/// </summary>
public class SCObsAtvGood {
	public ObscuredShort charge_phy;	//物理ゲージ上昇
	public ObscuredShort charge_mag;	//魔法ゲージ上昇
	public ObscuredSByte force_critical;	//必ずクリティカル
	public ObscuredSByte repel_phy;	//物理反射
	public ObscuredSByte repel_mag;	//魔法反射
	public ObscuredSByte repel_almighty;	//全能反射
	public ObscuredSByte avoid_death;	//死の回避
	public ObscuredBool good_barrier;	//バリア
	public ObscuredBool good_redia;	//レディア

        public SCObsAtvGood() {
        }
        /// <summary>
        /// Same token loop as SCObsAtvDamage; a null reader leaves all nine fields at zero or
        /// false.
        /// </summary>
        public SCObsAtvGood(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        __parseResponse (__token.GetString(), __reader);
                }
        }

        /// <summary>
        /// An unrecognised key, such as force_cri from SCObsAtvGoodCancel, is skipped and its field
        /// stays at its default.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "charge_phy":
                                this.charge_phy = __reader.GetToken().Short;
                                break;
                        case "charge_mag":
                                this.charge_mag = __reader.GetToken().Short;
                                break;
                        case "force_critical":
                                this.force_critical = __reader.GetToken().Sbyte;
                                break;
                        case "repel_phy":
                                this.repel_phy = __reader.GetToken().Sbyte;
                                break;
                        case "repel_mag":
                                this.repel_mag = __reader.GetToken().Sbyte;
                                break;
                        case "repel_almighty":
                                this.repel_almighty = __reader.GetToken().Sbyte;
                                break;
                        case "avoid_death":
                                this.avoid_death = __reader.GetToken().Sbyte;
                                break;
                        case "good_barrier":
                                this.good_barrier = __reader.GetToken().Bool;
                                break;
                        case "good_redia":
                                this.good_redia = __reader.GetToken().Bool;
                                break;
                        default:
                                __reader.SkipValue();
                                break;
                }
        }public void CopyTo(SCAtvGood dst) {
		dst.charge_phy = charge_phy;
		dst.charge_mag = charge_mag;
		dst.force_critical = force_critical;
		dst.repel_phy = repel_phy;
		dst.repel_mag = repel_mag;
		dst.good_barrier = good_barrier;
		dst.good_redia = good_redia;
		dst.repel_almighty = repel_almighty;
		dst.avoid_death = avoid_death;
	}

	/// <summary>
	/// As in SCObsAtvDamage.CopyFrom, the sbyte fields are narrowed by cast, while the shorts and
	/// flags are assigned directly.
	/// </summary>
	public void CopyFrom(SCAtvGood src) {
		charge_phy = src.charge_phy;
		charge_mag = src.charge_mag;
		force_critical = (sbyte)src.force_critical;
		repel_phy = (sbyte)src.repel_phy;
		repel_mag = (sbyte)src.repel_mag;
		good_barrier = src.good_barrier;
		good_redia = src.good_redia;
		repel_almighty = (sbyte)src.repel_almighty;
		avoid_death = (sbyte)src.avoid_death;
	}
}

/// <summary>
/// Every field here is a flag, including charge_phy and charge_mag, which are shorts in
/// SCObsAtvGood. The keys force_cri, barrier and redia are spelled differently from that class, and
/// repel_almighty is absent, so a payload meant for one class does not fill the other.
/// </summary>
public class SCObsAtvGoodCancel {
	public ObscuredBool charge_phy;	//物理ゲージ上昇
	public ObscuredBool charge_mag;	//魔法ゲージ上昇
	public ObscuredBool force_cri;	//必ずクリティカル
	public ObscuredBool repel_phy;	//物理反射
	public ObscuredBool repel_mag;	//魔法反射
	public ObscuredBool barrier;	//バリア
	public ObscuredBool redia;	//レディア
	public ObscuredBool avoid_death;	//死の回避

        public SCObsAtvGoodCancel() {
        }
        /// <summary>
        /// A null reader leaves all eight flags false; otherwise the same brace-delimited loop as
        /// the other classes.
        /// </summary>
        public SCObsAtvGoodCancel(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        __parseResponse (__token.GetString(), __reader);
                }
        }

        /// <summary>
        /// Every value is read as Bool; a key with another spelling, such as good_barrier, goes to
        /// SkipValue and leaves its flag false.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "charge_phy":
                                this.charge_phy = __reader.GetToken().Bool;
                                break;
                        case "charge_mag":
                                this.charge_mag = __reader.GetToken().Bool;
                                break;
                        case "force_cri":
                                this.force_cri = __reader.GetToken().Bool;
                                break;
                        case "repel_phy":
                                this.repel_phy = __reader.GetToken().Bool;
                                break;
                        case "repel_mag":
                                this.repel_mag = __reader.GetToken().Bool;
                                break;
                        case "barrier":
                                this.barrier = __reader.GetToken().Bool;
                                break;
                        case "redia":
                                this.redia = __reader.GetToken().Bool;
                                break;
                        case "avoid_death":
                                this.avoid_death = __reader.GetToken().Bool;
                                break;
                        default:
                                __reader.SkipValue();
                                break;
                }
        }public void CopyTo(SCAtvGoodCancel dst) {
		dst.charge_phy = charge_phy;
		dst.charge_mag = charge_mag;
		dst.force_cri = force_cri;
		dst.repel_phy = repel_phy;
		dst.repel_mag = repel_mag;
		dst.barrier = barrier;
		dst.redia = redia;
		dst.avoid_death = avoid_death;
	}

	/// <summary>
	/// All fields are flags, so no narrowing casts are needed here.
	/// </summary>
	public void CopyFrom(SCAtvGoodCancel src) {
		charge_phy = src.charge_phy;
		charge_mag = src.charge_mag;
		force_cri = src.force_cri;
		repel_phy = src.repel_phy;
		repel_mag = src.repel_mag;
		barrier = src.barrier;
		redia = src.redia;
		avoid_death = src.avoid_death;
	}
}

/// <summary>
/// Thirteen fields read from same-named keys and mirrored with SCAtvHeal; six are flags, the others
/// sbyte, short or float numbers.
/// </summary>
public class SCObsAtvHeal {
	public ObscuredFloat power;
	public ObscuredSByte status;
	public ObscuredFloat status_val;
	public ObscuredSByte ressurect;
	public ObscuredBool poison;
	public ObscuredBool bind;
	public ObscuredBool charm;
	public ObscuredBool close;
	public ObscuredBool curse;
	public ObscuredBool infirmity;
	public ObscuredSByte rate_val;
	public ObscuredShort fixed_val;
	public ObscuredSByte mp;	//MP回復量

        public SCObsAtvHeal() {
        }
        /// <summary>
        /// A null reader leaves every number at 0 and every flag false.
        /// </summary>
        public SCObsAtvHeal(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        __parseResponse (__token.GetString(), __reader);
                }
        }

        protected virtual void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "power":
                                this.power = __reader.GetToken().Float;
                                break;
                        case "status":
                                this.status = __reader.GetToken().Sbyte;
                                break;
                        case "status_val":
                                this.status_val = __reader.GetToken().Float;
                                break;
                        // The case string must stay identical to the key in the payload; any other
                        // spelling sends the value to SkipValue and leaves ressurect at 0.
                        case "ressurect":
                                this.ressurect = __reader.GetToken().Sbyte;
                                break;
                        case "poison":
                                this.poison = __reader.GetToken().Bool;
                                break;
                        case "bind":
                                this.bind = __reader.GetToken().Bool;
                                break;
                        case "charm":
                                this.charm = __reader.GetToken().Bool;
                                break;
                        case "close":
                                this.close = __reader.GetToken().Bool;
                                break;
                        case "curse":
                                this.curse = __reader.GetToken().Bool;
                                break;
                        case "infirmity":
                                this.infirmity = __reader.GetToken().Bool;
                                break;
                        case "rate_val":
                                this.rate_val = __reader.GetToken().Sbyte;
                                break;
                        case "fixed_val":
                                this.fixed_val = __reader.GetToken().Short;
                                break;
                        case "mp":
                                this.mp = __reader.GetToken().Sbyte;
                                break;
                        default:
                                __reader.SkipValue();
                                break;
                }
        }public void CopyTo(SCAtvHeal dst) {
		dst.power = power;
		dst.status = status;
		dst.status_val = status_val;
		dst.ressurect = ressurect;
		dst.poison = poison;
		dst.bind = bind;
		dst.charm = charm;
		dst.close = close;
		dst.curse = curse;
		dst.infirmity = infirmity;
		dst.rate_val = rate_val;
		dst.fixed_val = fixed_val;
		dst.mp = mp;
	}

	/// <summary>
	/// Every field is assigned directly, without casts.
	/// </summary>
	public void CopyFrom(SCAtvHeal src) {
		power = src.power;
		status = src.status;
		status_val = src.status_val;
		ressurect = src.ressurect;
		poison = src.poison;
		bind = src.bind;
		charm = src.charm;
		close = src.close;
		curse = src.curse;
		infirmity = src.infirmity;
		rate_val = src.rate_val;
		fixed_val = src.fixed_val;
		mp = src.mp;
	}
}

/// <summary>
/// A pair of one int and one float, each read from the key of the same name.
/// </summary>
public class SCObsAtvOther {
	public ObscuredInt type;
	public ObscuredFloat value;

        public SCObsAtvOther() {
        }
        /// <summary>
        /// With a null reader, or a payload lacking either key, type stays 0 and value 0f.
        /// </summary>
        public SCObsAtvOther(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        __parseResponse (__token.GetString(), __reader);
                }
        }

        protected virtual void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "type":
                                this.type = __reader.GetToken().Int;
                                break;
                        case "value":
                                this.value = __reader.GetToken().Float;
                                break;
                        default:
                                __reader.SkipValue();
                                break;
                }
        }public void CopyTo(SCAtvOther dst) {
		dst.type = type;
		dst.value = value;
	}

	public void CopyFrom(SCAtvOther src) {
		type = src.type;
		value = src.value;
	}
}

/// <summary>
/// Keys not handled here are passed on to SCDataImage's __parseResponse, so one parse fills both
/// levels.
/// </summary>
public class SCObsBD : SCDataImage {
	public string desc;
	public SCObsActive active;	//アクティブスキル
	public SCObsPassive passive;	//パッシブスキル
	/// <summary>
	/// Unlike the fields of the Atv classes, cap_pt and max_level are plain ints, not obscured.
	/// </summary>
	public int cap_pt;	//スロットリール停止時に得られるポイント
	public int max_level;	//最大強化値

        public SCObsBD() {
        }
        /// <summary>
        /// No base(reader) call is made, so SCDataImage's parameterless constructor runs first and
        /// parsing happens only in this loop. Because __parseResponse is overridden, keys unknown
        /// here still reach the base through the default branch.
        /// </summary>
        public SCObsBD(Reader __reader) {
                if (__reader == null) return;

                while(true) {
                        Token __token = __reader.GetToken ();
                        if (__token.type == Token.Type.ObjectBegin) {
                                continue;
                        }
                        if (__token.type == Token.Type.ObjectEnd) {
                                break;
                        }

                        __parseResponse (__token.GetString(), __reader);
                }
        }

        /// <summary>
        /// Override of the base parser; new keys belong in this switch, and anything it does not
        /// match must keep falling through to base.__parseResponse.
        /// </summary>
        protected override void __parseResponse(string __key, Reader __reader) {
                switch (__key) {
                        case "desc":
                                this.desc = __reader.GetToken().String;
                                break;
                        case "active":
                                // The nested constructor reads from the same reader. It skips the
                                // nested opening brace and stops at the nested closing brace, so
                                // control returns here with the next outer key waiting. A repeated
                                // key replaces the earlier object.
                                this.active = new SCObsActive(__reader);
                                break;
                        case "passive":
                                this.passive = new SCObsPassive(__reader);
                                break;
                        case "cap_pt":
                                this.cap_pt = __reader.GetToken().Int;
                                break;
                        case "max_level":
                                this.max_level = __reader.GetToken().Int;
                                break;
                        default:
                                base.__parseResponse(__key, __reader);
                                break;
                }
        }

	/// <summary>
	/// copyTo runs before this class's own members are written. Only active is carried over;
	/// dst.passive is not touched, and when active is null dst.active keeps whatever it held. A new
	/// SCActive is created on each call, so dst never shares this object's active instance.
	/// </summary>
	public void CopyActiveTo(SCBD dst) {
		copyTo(dst);

		dst.desc = desc;
		if (active != null) {
			dst.active = new SCActive ();
			active.CopyTo (dst.active);
		}
		dst.cap_pt = cap_pt;
		dst.max_level = max_level;
	}

	/// <summary>
	/// src.copyTo(this) runs first, then the rest is copied. Unlike CopyActiveTo, this also takes
	/// passive. A null src.active or src.passive leaves the current value here in place rather than
	/// clearing it. src must not be null.
	/// </summary>
	public void CopyFrom(SCBD src) {
		src.copyTo (this);

		desc = src.desc;
		if (src.active != null) {
			this.active = new SCObsActive ();
			active.CopyFrom (src.active);
		}
		if (src.passive != null) {
			this.passive = new SCObsPassive ();
			passive.CopyFrom (src.passive);
		}
		cap_pt = src.cap_pt;
		max_level = src.max_level;
	}
}

}
