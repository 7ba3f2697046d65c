/*
 * Holds the bad block of an active skill: six float rates, one per condition, read by key from the
 * JSON reader into SCActive.bad. SCActive.IsBad treats the block as active only when at least one
 * rate is above zero.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvBad
    {
        /// <summary>
        /// 毒
        /// </summary>
        public float poison;
        /// <summary>
        /// 抵抗不可
        /// </summary>
        public float bind;
        /// <summary>
        /// 魅了
        /// </summary>
        public float charm;
        /// <summary>
        /// 沈黙
        /// </summary>
        public float close;
        /// <summary>
        /// 呪い
        /// </summary>
        public float curse;
        /// <summary>
        /// 不運
        /// </summary>
        public float infirmity;

        public SCAtvBad()
        {
        }

        public SCAtvBad( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Follows the shared parsing pattern. It skips the opening brace, stops at the closing
            // one, and dispatches every other token as a key to __parseResponse, which must
            // consume exactly that key's value.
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
            case "poison":
                // Rates are read as floats. SCAtvBadResist reads the same six keys as ints.
                this.poison = __reader.GetToken().Float;
                break;
            case "bind":
                this.bind = __reader.GetToken().Float;
                break;
            case "charm":
                this.charm = __reader.GetToken().Float;
                break;
            case "close":
                this.close = __reader.GetToken().Float;
                break;
            case "curse":
                this.curse = __reader.GetToken().Float;
                break;
            case "infirmity":
                this.infirmity = __reader.GetToken().Float;
                break;
            default:
                // Unknown keys are skipped, and a key absent from the JSON leaves its rate at 0.
                __reader.SkipValue();
				break;
            }
        }
    }
}
