/*
 * Holds one skill-acquisition entry, made of a rank, a skill id and a chance, and fills it from a
 * JSON object with the same key loop as SCObsDevil. Keys it does not know are skipped.
 */
using System;
using System.Text;

namespace Peltevex.Http.Devil
{
    /// <summary>スキル取得確率</summary>
    public class SCSkillRank
    {
        /// <summary>レアリティ</summary>
        public int rank;
        /// <summary>スキルID</summary>
        public int id;
        /// <summary>確率・万分率</summary>
        public int percent;
		
        public SCSkillRank()
        {
        }

        /// <summary>
        /// A null reader leaves all three fields at 0.
        /// </summary>
        public SCSkillRank(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            for(;;)
            {
                TALVORA.Common.Json.Token t = __reader.GetToken();
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(t.GetString(), __reader);
            }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                case "rank": // u4.
                    rank = __reader.GetToken().Int;
                    break;
                case "id": // u4.
                    id = __reader.GetToken().Int;
                    break;
                case "percent": // u4.
                    // The chance is an integer out of 10000, so 2500 means a 25% chance and 10000
                    // a certain one.
                    percent = __reader.GetToken().Int;
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
