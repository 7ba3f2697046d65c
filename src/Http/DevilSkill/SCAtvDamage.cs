/*
 * Holds the damage block of an active skill, read into SCActive.damage, and SCActive.IsDamage
 * reports only whether this block is present. The reader constructor walks one JSON object.
 * __parseResponse converts each recognized key with the accessor matching its field: float for
 * power, coefficients and rates; sbyte or short for codes, counts and fixed amounts; bool for pnt.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Common;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvDamage
    {
        /// <summary>
        /// ダメージに伴う追加効果の種類(SCAtvOther.type). サーバーのACTIVE_SKILL_OTHER_*と同じ番号.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// These members take server constant values. SCActive's drain and self-damage helpers
            /// pass literal type codes to GetOtherValue instead of using this enum.
            /// </summary>
            DRAIN_HP = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_DRAIN_HP,     // 与ダメージの比率分HP回復
            DRAIN_MP = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_DRAIN_MP,     // 与ダメージの比率分MP回復
            SELF_BAD = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_SELF_DAMAGE,  // 自分へのダメージ(%)
        }

        /// <summary>
        /// 攻撃種別・威力
        /// </summary>
        public float power;
        /// <summary>
        /// 攻撃種別・技攻撃や技威力で技レベルによるステータスの効果係数
        /// </summary>
        public float atk_coef;
        /// <summary>
        /// 攻撃種別・追加ステータス軽減
        /// </summary>
        public sbyte atk_s_st;
        /// <summary>
        /// 攻撃種別・追加ステータス軽減・低下割合
        /// </summary>
        public float atk_s_coef;
        /// <summary>
        /// 攻撃種別・付加ステータス
        /// </summary>
        public sbyte status;
        /// <summary>
        /// 攻撃種別・付加ステータス値：状態異常なら率、デバフなら比率
        /// </summary>
        public float status_val;
        /// <summary>
        /// 攻撃種別・クリティカル係数
        /// </summary>
        public short cri;
        /// <summary>
        /// 攻撃種別・命中率
        /// </summary>
        public float hit;
        /// <summary>
        /// 攻撃種別・命中率修正ステータス
        /// </summary>
        public sbyte hit_status;
        /// <summary>
        /// 攻撃種別・固定威力
        /// </summary>
        public short fix;
        /// <summary>
        /// 攻撃種別・ダメージの打数：死神の魔素で7倍などの倍率で利用
        /// </summary>
        public sbyte multi;
        /// <summary>
        /// 攻撃種別・PNT計算対象
        /// </summary>
        public bool pnt;

        public SCAtvDamage()
        {
        }

        public SCAtvDamage( Reader __reader )
        {
            if ( __reader == null )
                return;
            // An opening brace is skipped whether or not the caller consumed it, and the loop
            // stops at the object's closing brace.
            while ( true ) {
                Token __objread = __reader.GetToken();
                if ( __objread.type == Token.Type.ObjectBegin )
                    continue;
                else if ( __objread.type == Token.Type.ObjectEnd )
                    break;
                else
                    __parseResponse( __objread.GetString(), __reader );
            }
        }

        protected virtual void __parseResponse(string __key,Reader __reader)
        {
            switch ( __key ) {
            // Keys absent from the JSON leave numeric fields at 0 and pnt false.
            case "power":
                this.power = __reader.GetToken().Float;
                break;
            case "atk_coef":
                this.atk_coef = __reader.GetToken().Float;
                break;
            case "atk_s_st":
                // atk_s_st is a signed byte and atk_s_coef is read from a separate key, so either
                // can appear in the JSON without the other.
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
                // cri and fix are read with the Short accessor, while hit_status and multi are
                // signed bytes.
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
            default:
                // Unknown keys are skipped so parsing continues at the next key.
                __reader.SkipValue();
				break;
            }
        }
    }
}
