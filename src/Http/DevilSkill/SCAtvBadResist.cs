/*
 * Holds integer values for the six conditions also listed in SCAtvBad, read into
 * SCActive.bad_resist. The reader constructor walks one JSON object and __parseResponse assigns
 * each recognized key, so a key missing from the JSON leaves its field at 0.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvBadResist
    {
        /// <summary>
        /// 毒
        /// </summary>
        public int poison;
        /// <summary>
        /// 抵抗不可
        /// </summary>
        public int bind;
        /// <summary>
        /// 魅了
        /// </summary>
        public int charm;
        /// <summary>
        /// 沈黙
        /// </summary>
        public int close;
        /// <summary>
        /// 呪い
        /// </summary>
        public int curse;
        /// <summary>
        /// 不運
        /// </summary>
        public int infirmity;

        public SCAtvBadResist()
        {
        }

        public SCAtvBadResist( Reader __reader )
        {
            if ( __reader == null )
                return;
            // The loop ends only at a closing brace. Every other token except an opening brace is
            // taken as a key.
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
                // Values are read with the Int accessor, whereas SCAtvBad reads the same keys as
                // floats.
                this.poison = __reader.GetToken().Int;
                break;
            case "bind":
                this.bind = __reader.GetToken().Int;
                break;
            case "charm":
                this.charm = __reader.GetToken().Int;
                break;
            case "close":
                this.close = __reader.GetToken().Int;
                break;
            case "curse":
                this.curse = __reader.GetToken().Int;
                break;
            case "infirmity":
                this.infirmity = __reader.GetToken().Int;
                break;
            default:
                // Values of unknown keys are skipped so that the next token read is a key.
                __reader.SkipValue();
				break;
            }
        }
    }
}
