/*
 * Holds numeric constants read from one JSON object, plus lookups over its table-valued fields.
 * The reading constructor walks keys until ObjectEnd. __parseResponse fills each field with
 * Token.Float or Token.Int, or builds arrays of SCSegment or int for the table keys, and skips
 * unknown keys with SkipValue. getSegment does a threshold lookup by border, used by getHitAgi,
 * getHitLuk and getCriLuk. The getBufDebuf*Ratio methods index the bufdebuf_ tables by a clamped
 * buff level. The lookups expect parsing to have finished and the tables to be filled.
 */
namespace Peltevex.Http.Const {
using System.Collections.Generic;
using TALVORA.Common.Json;
// ReSharper disable InconsistentNaming
public class SCConst
{
/// <summary>
/// Each float constant is set only from its same-named key through Token.Float. A key missing from
/// the JSON leaves its field at 0, and a repeated key keeps the last value.
/// </summary>
public float calc_magdmg_base;
public float calc_phydmg_min;
public float calc_phyatk_param;
public float calc_magdef_base;
public float calc_magdmg_min;
public float calc_dmg_sub_correct;
public float calc_magdmg_rand_min;
public float calc_dmg_cri;
/// <summary>
/// Segment table read by getHitAgi. getSegment indexes it without checks, so it must be non-null,
/// non-empty and free of null entries. Its borders are expected in ascending order so the lookup
/// picks the nearest border at or below the stat.
/// </summary>
public Peltevex.Http.Const.SCSegment[] calc_hit_agi;
public float calc_phydmg_scale;
/// <summary>
/// Read by getHitLuk under the same conditions as calc_hit_agi.
/// </summary>
public Peltevex.Http.Const.SCSegment[] calc_hit_luk;
public float calc_magdef_param;
public float calc_magdef_level;
public float calc_phydef_base;
/// <summary>
/// Read by getCriLuk under the same conditions as calc_hit_agi.
/// </summary>
public Peltevex.Http.Const.SCSegment[] calc_cri_luk;
public float calc_phydmg_base;
public float calc_magatk_base;
public float calc_phydmg_rand_min;
public float calc_phyatk_level;
public float calc_phydef_param;
public float calc_magdef_subparam;
public float calc_phydef_level;
public float calc_phydef_subparam;
public float calc_magdmg_scale;
public float calc_magdmg_rand_max;
public float calc_magatk_level;
public float calc_phydmg_rand_max;
public float calc_dmg_res_none;
public float calc_dmg_res_weak;
public float calc_dmg_res_strong;
public float calc_magatk_param;
public float calc_phyatk_base;
public float calc_heal_scale;
public float calc_heal_min;
public float calc_heal_sub_correct;
public float calc_heal_rand_min;
public float calc_heal_rand_max;
public float calc_bad_luck_base;
public float calc_bad_min;
public float calc_physical_hit_min;
public float calc_aiauto_chainskill;
/// <summary>
/// Indexed directly by getBufDebufAtkRatio with 0, 1 or 2, so it needs at least three entries.
/// Index 0 serves buff levels at or below MaxDebuff, 1 serves zero, and 2 serves MaxBuff or above.
/// </summary>
public Peltevex.Http.Const.SCSegment[] bufdebuf_atk;
/// <summary>
/// Same three-slot layout as bufdebuf_atk, read by getBufDebufDefRatio.
/// </summary>
public Peltevex.Http.Const.SCSegment[] bufdebuf_def;
/// <summary>
/// Same three-slot layout, read by getBufDebufAgiRatio.
/// </summary>
public Peltevex.Http.Const.SCSegment[] bufdebuf_agi;
/// <summary>
/// poison,bleed,disease
/// </summary>
public float poison_dmg;
/// <summary>
/// 結界
/// </summary>
public int barrier_turn_num;
/// <summary>
/// リジェネレイト
/// </summary>
public int redia_turn_num;
public float redia_heal_rate;
/// <summary>
/// Like the other int fields, this is filled only through Token.Int and stays 0 when its key is
/// absent.
/// </summary>
public int redia_heal_id;
/// <summary>
/// 呪い
/// </summary>
public int curse_turn_num;
public float curse_decrease_rate;
/// <summary>
/// rage,strife,tardy,injury
/// </summary>
public int infirmity_turn_num;
/// <summary>
/// 獣の吐息コスト
/// </summary>
public int recover_ap_cost;
/// <summary>
/// メギドフレイムコスト
/// </summary>
public int recover_pp_cost;
/// <summary>
/// 心の一矢の補正基礎値
/// </summary>
public float assist_bonus_base;
public int dungeon_withdraw_cost;
/// <summary>
/// 悪魔レベル上限値
/// </summary>
public int[] devil_max_lv;
/// <summary>
/// continue
/// </summary>
public int battle_continue_cost;
public int pvp_mp_first;
public int pvp_mp_second;
public int gk_limit_turn;
public int gk_limit_time;
/// <summary>
/// serif支援返還率
/// </summary>
public float assist_receive_rate;
/// <summary>
/// ワーク上に保存できる野外シークレット数
/// </summary>
public int secret_enemy_max;
/// <summary>
/// AI一括処理回数
/// </summary>
public int ai_auto_repeat_count;
/// <summary>
/// Int array built element by element from a JSON array. It stays null unless the key holds an
/// array, and "[]" gives a zero-length array. devil_max_lv is parsed the same way.
/// </summary>
public int[] enemy_ai_prio;
/// <summary>
/// 召喚支援返還率
/// </summary>
public float smn_support_rate;
/// <summary>
/// mirror
/// </summary>
public int repel_turn_dmg;
public int drain_turn_dmg;
/// <summary>
/// kill
/// </summary>
public int avoid_turn_dmg;
/// <summary>
/// 主人公の上限レベル
/// </summary>
public int user_max_lv;
/// <summary>
/// Scans from the last segment down and returns the val of the first one whose border is at or
/// below d; if none qualifies, segments[0].val is returned. With borders 0, 10, 20 and vals a, b,
/// c, d = 15 gives b, d = 25 gives c, and d = -5 falls through to a. An empty array throws
/// IndexOutOfRangeException at segments[0]. A null array or a null entry throws
/// NullReferenceException.
/// </summary>
public static float getSegment(Peltevex.Http.Const.SCSegment[] segments, float d)
{
    // Walking backwards means that, with ascending borders, the largest border not above d wins.
    // When two borders are equal, the later entry wins.
    for (int i = segments.Length - 1; 0 <= i; --i) 
    {
        if (segments[i].border <= d) return segments[i].val;
    }

    // Below every border the first segment serves as the floor, so low values clamp to the lowest
    // band instead of failing.
    return segments[0].val;
}

/// <summary>
/// The int stat is widened to float for the border comparison; for example getHitAgi(15) looks up
/// 15f in calc_hit_agi.
/// </summary>
public float getHitAgi(int d)
{
    return getSegment(this.calc_hit_agi, (float)d);
}

public float getHitLuk(int d)
{
    return getSegment(this.calc_hit_luk, (float)d);
}

public float getCriLuk(int d)
{
    return getSegment(this.calc_cri_luk, (float)d);
}

/// <summary>
/// These constants bound the buff level to -1..1. MaxDebuff is derived from MaxBuff, so the range
/// stays symmetric if MaxBuff changes, and the tables then need 2 * MaxBuff + 1 entries.
/// </summary>
public const sbyte MaxBuff = 1;
public const sbyte MaxDebuff = (sbyte)(MaxBuff * -1);

public float getBufDebufAtkRatio(int buff)
{
    // Clamping to MaxDebuff..MaxBuff and subtracting MaxDebuff shifts the level to a zero-based
    // index. For example, -3 clamps to -1 and becomes 0, 0 becomes 1, and 5 clamps to 1 and
    // becomes 2.
    buff = UnityEngine.Mathf.Clamp(buff, MaxDebuff, MaxBuff) - MaxDebuff;
    return this.bufdebuf_atk[buff].val;
}

public float getBufDebufDefRatio(int buff)
{
    // Same clamp-and-shift as getBufDebufAtkRatio, so any int maps into 0..2, but bufdebuf_def
    // must have three entries.
    buff = UnityEngine.Mathf.Clamp(buff, MaxDebuff, MaxBuff) - MaxDebuff;
    return this.bufdebuf_def[buff].val;
}

public float getBufDebufAgiRatio(int buff)
{
    // Same mapping into 0..2 over bufdebuf_agi; a null entry at the chosen index throws
    // NullReferenceException.
    buff = UnityEngine.Mathf.Clamp(buff, MaxDebuff, MaxBuff) - MaxDebuff;
    return this.bufdebuf_agi[buff].val;
}

/// <summary>
/// The parameterless constructor leaves all arrays null, so the lookup methods throw until those
/// fields are assigned.
/// </summary>
public SCConst()
{
}
///<summary> コンストラクタ 受信データ用コンバート </summary>
public SCConst(TALVORA.Common.Json.Reader __reader)
{
    // A null reader likewise leaves every field at its default.
    if (__reader == null) return;

    while(true)
    {
        // Each pass reads one token. An ObjectBegin is skipped, ObjectEnd ends the object, and
        // anything else is taken as a key whose value __parseResponse must consume completely.
        TALVORA.Common.Json.Token __token = __reader.GetToken();
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
        __parseResponse(__token.GetString(), __reader);
    }
}

/// <summary>
/// Virtual, so a derived class can take extra keys and fall back to this switch.
/// </summary>
protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
{
    switch(__key)
    {
        case "calc_magdmg_base":
        {
            this.calc_magdmg_base = __reader.GetToken().Float;
            break;
        }
        case "calc_phydmg_min":
        {
            this.calc_phydmg_min = __reader.GetToken().Float;
            break;
        }
        case "calc_phyatk_param":
        {
            this.calc_phyatk_param = __reader.GetToken().Float;
            break;
        }
        case "calc_magdef_base":
        {
            this.calc_magdef_base = __reader.GetToken().Float;
            break;
        }
        case "calc_magdmg_min":
        {
            this.calc_magdmg_min = __reader.GetToken().Float;
            break;
        }
        case "calc_dmg_sub_correct":
        {
            this.calc_dmg_sub_correct = __reader.GetToken().Float;
            break;
        }
        case "calc_magdmg_rand_min":
        {
            this.calc_magdmg_rand_min = __reader.GetToken().Float;
            break;
        }
        case "calc_dmg_cri":
        {
            this.calc_dmg_cri = __reader.GetToken().Float;
            break;
        }
        case "calc_hit_agi":
        {
            // Array keys are read in two stages: the first token decides whether a list is built
            // at all, and only ArrayBegin starts one. An ArrayEnd, an Error, a null or any other
            // value leaves calc_hit_agi unchanged.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    // JSON null elements are stored as null entries, and getSegment throws
                    // NullReferenceException if it reaches one.
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    // The GetToken above already consumed the element's opening token, so the
                    // SCSegment constructor receives the reader positioned just after it.
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                // If an Error token stops the loop, the segments read so far are still stored,
                // which can leave the table shorter than what was sent.
                this.calc_hit_agi = __tmpList.ToArray();
            }
            break;
        }
        case "calc_phydmg_scale":
        {
            this.calc_phydmg_scale = __reader.GetToken().Float;
            break;
        }
        case "calc_hit_luk":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                // Built the same way as calc_hit_agi; getHitLuk relies on this table being
                // non-empty.
                this.calc_hit_luk = __tmpList.ToArray();
            }
            break;
        }
        case "calc_magdef_param":
        {
            this.calc_magdef_param = __reader.GetToken().Float;
            break;
        }
        case "calc_magdef_level":
        {
            this.calc_magdef_level = __reader.GetToken().Float;
            break;
        }
        case "calc_phydef_base":
        {
            this.calc_phydef_base = __reader.GetToken().Float;
            break;
        }
        case "calc_cri_luk":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                // getCriLuk reads this table. An empty JSON array stores a zero-length array,
                // which getSegment cannot index.
                this.calc_cri_luk = __tmpList.ToArray();
            }
            break;
        }
        case "calc_phydmg_base":
        {
            this.calc_phydmg_base = __reader.GetToken().Float;
            break;
        }
        case "calc_magatk_base":
        {
            this.calc_magatk_base = __reader.GetToken().Float;
            break;
        }
        case "calc_phydmg_rand_min":
        {
            this.calc_phydmg_rand_min = __reader.GetToken().Float;
            break;
        }
        case "calc_phyatk_level":
        {
            this.calc_phyatk_level = __reader.GetToken().Float;
            break;
        }
        case "calc_phydef_param":
        {
            this.calc_phydef_param = __reader.GetToken().Float;
            break;
        }
        case "calc_magdef_subparam":
        {
            this.calc_magdef_subparam = __reader.GetToken().Float;
            break;
        }
        case "calc_phydef_level":
        {
            this.calc_phydef_level = __reader.GetToken().Float;
            break;
        }
        case "calc_phydef_subparam":
        {
            this.calc_phydef_subparam = __reader.GetToken().Float;
            break;
        }
        case "calc_magdmg_scale":
        {
            this.calc_magdmg_scale = __reader.GetToken().Float;
            break;
        }
        case "calc_magdmg_rand_max":
        {
            this.calc_magdmg_rand_max = __reader.GetToken().Float;
            break;
        }
        case "calc_magatk_level":
        {
            this.calc_magatk_level = __reader.GetToken().Float;
            break;
        }
        case "calc_phydmg_rand_max":
        {
            this.calc_phydmg_rand_max = __reader.GetToken().Float;
            break;
        }
        case "calc_dmg_res_none":
        {
            this.calc_dmg_res_none = __reader.GetToken().Float;
            break;
        }
        case "calc_dmg_res_weak":
        {
            this.calc_dmg_res_weak = __reader.GetToken().Float;
            break;
        }
        case "calc_dmg_res_strong":
        {
            this.calc_dmg_res_strong = __reader.GetToken().Float;
            break;
        }
        case "calc_magatk_param":
        {
            this.calc_magatk_param = __reader.GetToken().Float;
            break;
        }
        case "calc_phyatk_base":
        {
            this.calc_phyatk_base = __reader.GetToken().Float;
            break;
        }
        case "calc_heal_scale":
        {
            this.calc_heal_scale = __reader.GetToken().Float;
            break;
        }
        case "calc_heal_min":
        {
            this.calc_heal_min = __reader.GetToken().Float;
            break;
        }
        case "calc_heal_sub_correct":
        {
            this.calc_heal_sub_correct = __reader.GetToken().Float;
            break;
        }
        case "calc_heal_rand_min":
        {
            this.calc_heal_rand_min = __reader.GetToken().Float;
            break;
        }
        case "calc_heal_rand_max":
        {
            this.calc_heal_rand_max = __reader.GetToken().Float;
            break;
        }
        case "calc_bad_luck_base":
        {
            this.calc_bad_luck_base = __reader.GetToken().Float;
            break;
        }
        case "calc_bad_min":
        {
            this.calc_bad_min = __reader.GetToken().Float;
            break;
        }
        case "calc_physical_hit_min":
        {
            this.calc_physical_hit_min = __reader.GetToken().Float;
            break;
        }
        case "calc_aiauto_chainskill":
        {
            this.calc_aiauto_chainskill = __reader.GetToken().Float;
            break;
        }
        case "bufdebuf_atk":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            // The bufdebuf tables are parsed like the segment tables but are read by position, not
            // by border. Their order in the JSON therefore decides which buff level each entry
            // serves.
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    // Null elements are kept here as well, and getBufDebufAtkRatio throws
                    // NullReferenceException if the clamped index lands on one.
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                // Fewer than three elements here makes getBufDebufAtkRatio throw
                // IndexOutOfRangeException for the higher levels.
                this.bufdebuf_atk = __tmpList.ToArray();
            }
            break;
        }
        case "bufdebuf_def":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                // bufdebuf_def follows the same rule: at least three entries, ordered by buff
                // level from MaxDebuff to MaxBuff.
                this.bufdebuf_def = __tmpList.ToArray();
            }
            break;
        }
        case "bufdebuf_agi":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Const.SCSegment> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Const.SCSegment>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    Peltevex.Http.Const.SCSegment value = new Peltevex.Http.Const.SCSegment(__reader);
                    __tmpList.Add(value);
                }
                this.bufdebuf_agi = __tmpList.ToArray();
            }
            break;
        }
        case "poison_dmg":
        {
            // Each case pairs the field's type with its accessor: Token.Float here, and Token.Int
            // for the int fields below. A new key needs its own case, because unmatched keys are
            // discarded by SkipValue.
            this.poison_dmg = __reader.GetToken().Float;
            break;
        }
        case "barrier_turn_num":
        {
            this.barrier_turn_num = __reader.GetToken().Int;
            break;
        }
        case "redia_turn_num":
        {
            this.redia_turn_num = __reader.GetToken().Int;
            break;
        }
        case "redia_heal_rate":
        {
            this.redia_heal_rate = __reader.GetToken().Float;
            break;
        }
        case "redia_heal_id":
        {
            this.redia_heal_id = __reader.GetToken().Int;
            break;
        }
        case "curse_turn_num":
        {
            this.curse_turn_num = __reader.GetToken().Int;
            break;
        }
        case "curse_decrease_rate":
        {
            this.curse_decrease_rate = __reader.GetToken().Float;
            break;
        }
        case "infirmity_turn_num":
        {
            this.infirmity_turn_num = __reader.GetToken().Int;
            break;
        }
        case "recover_ap_cost":
        {
            this.recover_ap_cost = __reader.GetToken().Int;
            break;
        }
        case "recover_pp_cost":
        {
            this.recover_pp_cost = __reader.GetToken().Int;
            break;
        }
        case "assist_bonus_base":
        {
            this.assist_bonus_base = __reader.GetToken().Float;
            break;
        }
        case "dungeon_withdraw_cost":
        {
            this.dungeon_withdraw_cost = __reader.GetToken().Int;
            break;
        }
        case "devil_max_lv":
        {
            // devil_max_lv is an int array built through Token.Int. Elements have no type test, so
            // each token up to ArrayEnd or Error is read as one number.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<int> __tmpList = new System.Collections.Generic.List<int>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    int value = __token.Int;
                    __tmpList.Add(value);
                }
                // Assigned only when the value was an array; otherwise the previous contents
                // remain, which are null after construction.
                this.devil_max_lv = __tmpList.ToArray();
            }
            break;
        }
        case "battle_continue_cost":
        {
            this.battle_continue_cost = __reader.GetToken().Int;
            break;
        }
        case "pvp_mp_first":
        {
            this.pvp_mp_first = __reader.GetToken().Int;
            break;
        }
        case "pvp_mp_second":
        {
            this.pvp_mp_second = __reader.GetToken().Int;
            break;
        }
        case "gk_limit_turn":
        {
            this.gk_limit_turn = __reader.GetToken().Int;
            break;
        }
        case "gk_limit_time":
        {
            this.gk_limit_time = __reader.GetToken().Int;
            break;
        }
        case "assist_receive_rate":
        {
            this.assist_receive_rate = __reader.GetToken().Float;
            break;
        }
        case "secret_enemy_max":
        {
            this.secret_enemy_max = __reader.GetToken().Int;
            break;
        }
        case "ai_auto_repeat_count":
        {
            this.ai_auto_repeat_count = __reader.GetToken().Int;
            break;
        }
        case "enemy_ai_prio":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<int> __tmpList = new System.Collections.Generic.List<int>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    int value = __token.Int;
                    __tmpList.Add(value);
                }
                this.enemy_ai_prio = __tmpList.ToArray();
            }
            break;
        }
        case "smn_support_rate":
        {
            this.smn_support_rate = __reader.GetToken().Float;
            break;
        }
        case "repel_turn_dmg":
        {
            this.repel_turn_dmg = __reader.GetToken().Int;
            break;
        }
        case "drain_turn_dmg":
        {
            this.drain_turn_dmg = __reader.GetToken().Int;
            break;
        }
        case "avoid_turn_dmg":
        {
            this.avoid_turn_dmg = __reader.GetToken().Int;
            break;
        }
        case "user_max_lv":
        {
            // user_max_lv and the other int fields are not range-checked when parsed.
            this.user_max_lv = __reader.GetToken().Int;
            break;
        }
        default:
        {
            // The value of an unknown key must be skipped, not ignored, or the constructor's next
            // pass would read that value as a key.
            __reader.SkipValue();
            break;
        }
    }
}
}
}
