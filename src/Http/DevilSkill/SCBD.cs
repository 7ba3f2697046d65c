/*
 * Holds one devil skill definition, with an active part, a passive part and level limits, read
 * from the JSON reader. Keys handled here are assigned directly and nested objects are built by
 * their own reader constructors. Every other key is passed to SCDataImage's parser, which this
 * class overrides.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCBD : SCDataImage
    {
        /// <summary>
        /// 説明文
        /// </summary>
        public string desc;
        /// <summary>
        /// バトルで消費して使用する
        /// </summary>
        public SCActive active;
        /// <summary>
        /// 魔神を保持しているだけで常時発動する
        /// </summary>
        public SCPassive passive;
        /// <summary>
        /// キャップポイント
        /// </summary>
        public int cap_pt;
        /// <summary>
        /// Lv の上限
        /// </summary>
        public int max_level;
        /// <summary>
        /// レアリティ
        /// </summary>
        public int rarity;

        public SCBD()
        {
        }

        public SCBD( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Because __parseResponse is an override, the loop calls this class's version first.
            // The base parser sees only keys this switch does not match.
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

        protected override void __parseResponse(string __key,Reader __reader)
        {
            switch ( __key ) {
            case "desc":
                this.desc = __reader.GetToken().String;
                break;
            case "active":
                // The nested constructor starts at the current token and skips the object's
                // opening brace itself.
                this.active = new SCActive( __reader );
                break;
            case "passive":
                this.passive = new SCPassive( __reader );
                break;
            case "cap_pt":
                this.cap_pt = __reader.GetToken().Int;
                break;
            case "max_level":
                this.max_level = __reader.GetToken().Int;
                break;
            case "rarity":
                this.rarity = __reader.GetToken().Int;
                break;
            default:
                // Unmatched keys are not skipped here. The base parser must consume their value so
                // the loop stays aligned on keys.
                base.__parseResponse( __key, __reader);
                break;
            }
        }
    }
}
