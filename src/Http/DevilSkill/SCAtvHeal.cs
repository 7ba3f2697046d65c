/*
 * Holds the heal block of an active skill, read into SCActive.heal. SCActive reads two parts of
 * it. A positive ressurect makes IsRessurect true, and Ressucert returns the raw number. Any of
 * the six condition flags makes IsBadHeal true. The reader constructor walks one JSON object and
 * __parseResponse converts each recognized key with the accessor for its field's type.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvHeal
    {
        /// <summary>
        /// 攻撃種別・威力
        /// </summary>
        public float power;
        /// <summary>
        /// 攻撃種別・付加ステータス
        /// </summary>
        public sbyte status;
        /// <summary>
        /// 攻撃種別・付加ステータス値：状態異常なら率、デバフなら比率
        /// </summary>
        public float status_val;
        /// <summary>
        /// 蘇生
        /// </summary>
        public sbyte ressurect;
        /// <summary>
        /// 毒
        /// </summary>
        public bool poison;
        /// <summary>
        /// 抵抗不可
        /// </summary>
        public bool bind;
        /// <summary>
        /// 魅了
        /// </summary>
        public bool charm;
        /// <summary>
        /// 沈黙
        /// </summary>
        public bool close;
        /// <summary>
        /// 呪い
        /// </summary>
        public bool curse;
        /// <summary>
        /// 不運
        /// </summary>
        public bool infirmity;
        /// <summary>
        /// 回数割合およびパーセント
        /// </summary>
        public sbyte rate_val;
        /// <summary>
        /// 固定値
        /// </summary>
        public short fixed_val;
        /// <summary>
        /// HPがなく、MPが回復する
        /// </summary>
        public sbyte mp;

        public SCAtvHeal()
        {
        }

        public SCAtvHeal( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Opening braces are skipped and the closing brace ends parsing, so the constructor
            // starts correctly from either the brace or the first key.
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
            case "power":
                this.power = __reader.GetToken().Float;
                break;
            case "status":
                this.status = __reader.GetToken().Sbyte;
                break;
            case "status_val":
                this.status_val = __reader.GetToken().Float;
                break;
            case "ressurect":
                // ressurect is read as a signed byte, so Ressucert can only return values from
                // -128 to 127.
                this.ressurect = __reader.GetToken().Sbyte;
                break;
            case "poison":
                // The six condition keys are read as bools here, while the same keys in SCAtvBad
                // are float rates.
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
                // rate_val is a signed byte and fixed_val is a short. Each is read from its own
                // key, and a missing key leaves it at 0.
                this.rate_val = __reader.GetToken().Sbyte;
                break;
            case "fixed_val":
                this.fixed_val = __reader.GetToken().Short;
                break;
            case "mp":
                this.mp = __reader.GetToken().Sbyte;
                break;
            default:
                // Unknown keys are skipped so the loop's next token is a key.
                __reader.SkipValue();
				break;
            }
        }
    }
}
