/*
 * Holds a level-affect definition: a type code and a description template. SCActive's
 * level-description methods look one up by affect type and fill its [param1] and [param2]
 * placeholders.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCBDSkillLevelAffect
    {
        /// <summary>
        /// 変更タイプ：定数
        /// </summary>
        public int type;
        /// <summary>
        /// 説明文
        /// </summary>
        public string desc;

        public SCBDSkillLevelAffect()
        {
        }

        public SCBDSkillLevelAffect( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Parsed like the other reader-built types: the opening brace is skipped and the
            // closing brace ends the object.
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
            case "desc":
                this.desc = __reader.GetToken().String;
                break;
            default:
                // Values of unknown keys are skipped, and missing keys leave type at 0 and desc
                // null.
                __reader.SkipValue();
				break;
            }
        }
    }
}
