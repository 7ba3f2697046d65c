/*
 * Holds one extra effect of an active skill as a type code and a value, read as an element of
 * SCActive.other. SCActive.GetOtherValue returns the value of the first element whose type
 * matches, or 0 when none does.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvOther
    {
        /// <summary>
        /// 追加効果の種類(type). サーバーのACTIVE_SKILL_OTHER_*と同じ番号.
        /// </summary>
        public enum Type
        {
            PRESS_BONUS = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_PRESSTURN_BONUS,     // プレスターンボーナス
            PRESS_DAMAGE = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_PRESSTURN_DAMAGE,   // プレスターンダメージ
            ALL_VIEW = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_ANALYZE_OPEN,           // 敵全体の分析を表示
            SINGLE_VIEW = Peltevex.Server.Define.Game.ACTIVE_SKILL_OTHER_ANALYZE_ONE_OPEN,    // 敵単体の分析を表示
        }

        /// <summary>
        /// SCActive's helpers compare type against integer codes. They read value as a float,
        /// truncate it to an int, or test it as a nonzero flag.
        /// </summary>
        public int type;
        public float value;

        public SCAtvOther()
        {
        }

        public SCAtvOther( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Uses the same loop as the other reader-built types: a brace is skipped, a closing
            // brace ends the object, and other tokens are keys.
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
            case "type":
                this.type = __reader.GetToken().Int;
                break;
            case "value":
                this.value = __reader.GetToken().Float;
                break;
            default:
                // Values of other keys are skipped.
                __reader.SkipValue();
				break;
            }
        }
    }
}
