/*
 * A prize entry extended with a description and an own count, parsed from a JSON object. The
 * constructor dispatches each key to __parseResponse, which reads "desc" and "own" itself and
 * hands all other keys to SCPrize's parser. SCGacha builds one from its "material" key.
 */
namespace Peltevex.Http.Gacha
{
    public class SCMaterial : Peltevex.Http.Prize.SCPrize
    {
        public string desc;
        public int own;

        public SCMaterial() {}
        
        public SCMaterial(TALVORA.Common.Json.Reader __reader)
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
            case "desc": 
                this.desc = __reader.GetToken().String; 
                break;
            case "own": 
                this.own = __reader.GetToken().Int; 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
