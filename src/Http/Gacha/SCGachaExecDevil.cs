/*
 * A devil from a gacha draw that adds a premium skill index, a greeting and an ownership flag to
 * SCDevil, with helpers that look up skill indexes.
 */
namespace Peltevex.Http.Gacha
{
    public class SCGachaExecDevil : Peltevex.Http.Devil.SCDevil
    {
        public int premium_skill_idx;
        public string greeting;
        public bool is_own;

        public SCGachaExecDevil() {}
        
        public SCGachaExecDevil(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                TALVORA.Common.Json.Token t = __reader.GetToken();
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
                __parseResponse(t.GetString(), __reader);
            }
        }
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "premium_skill_idx": 
                this.premium_skill_idx = __reader.GetToken().Int; 
                break;
            case "greeting": 
                this.greeting = __reader.GetToken().String; 
                break;
            case "is_own": 
                this.is_own = __reader.GetToken().Bool; 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }


        /// <summary>
        /// Zero counts as having a premium skill; only a negative index means none. Because the
        /// field defaults to 0 when the reply omits it, such a devil also reports true.
        /// </summary>
        public bool HasPremiumSkill()
        {
            return (premium_skill_idx >= 0);
        }
        
        public int GetPremiumSkillIndex()
        {
            return premium_skill_idx;
        }
        
        /// <summary>
        /// Looks up the devil's base data by the inherited id and returns the position of the first
        /// skill with is_awake set. It returns -1 if the lookup gives null or no skill has the
        /// flag. With flags {false, true, true} the result is 1.
        /// </summary>
        public int GetAwakenSkillIndex()
        {
            Peltevex.Http.Devil.SCBD devil = global::Peltevex.Common.Context.FindDevil(this.id);
            if (devil == null) return -1;
            for (int i = 0; i < devil.skl.Length; i++) 
            {
                if (devil.skl[i].is_awake)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
