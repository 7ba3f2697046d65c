/*
 * Holds the buff block of an active skill, read from the JSON reader into SCActive.buff. It has a
 * turn count and several adjustments, each stored as an sbyte, so the held range is -128 to 127.
 */
using System;
using TALVORA.Common.Json;
using UnityEngine;
using Peltevex.Common;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvBuff
    {
        /// <summary>
        /// 付与継続ターン数：-1なら戦闘終了まで継続
        /// </summary>
        public sbyte turn;
        /// <summary>
        /// ATK増減・物理
        /// </summary>
        public sbyte atk;
        /// <summary>
        /// DEF増減・物理
        /// </summary>
        public sbyte def;
        /// <summary>
        /// AGI増減・速さ
        /// </summary>
        public sbyte agi;
        /// <summary>
        /// アタック無効
        /// </summary>
        public sbyte dekaja;
        /// <summary>
        /// ディフェンス無効
        /// </summary>
        public sbyte dekunda;
        /// <summary>
        /// ATK、DEF、AGIの中から全ターン開始時にランダムで引いた項目を強化
        /// </summary>
        public sbyte random;

        public SCAtvBuff()
        {
        }

        public SCAtvBuff( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Uses the same loop as the other effect blocks. Opening braces are skipped, a closing
            // brace ends the object, and each key goes to __parseResponse.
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
            case "turn":
                this.turn = __reader.GetToken().Sbyte;
                break;
            case "atk":
                // The adjustments are signed, so negative and positive values are both stored as
                // read.
                this.atk = __reader.GetToken().Sbyte;
                break;
            case "def":
                this.def = __reader.GetToken().Sbyte;
                break;
            case "agi":
                this.agi = __reader.GetToken().Sbyte;
                break;
            case "dekaja":
                this.dekaja = __reader.GetToken().Sbyte;
                break;
            case "dekunda":
                this.dekunda = __reader.GetToken().Sbyte;
                break;
            case "random":
                this.random = __reader.GetToken().Sbyte;
                break;
            default:
                // Keys without a case here are skipped. A missing key leaves its field at 0, and
                // for turn that differs from the -1 documented as lasting until the end of battle.
                __reader.SkipValue();
				break;
            }
        }
    }
}
