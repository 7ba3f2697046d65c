/*
 * Extends SCDevil with a desc string read from JSON. Its constructor runs the same key loop as the
 * other parsers here. "desc" is taken directly and every other key is passed to SCDevil's
 * __parseResponse, so one object can mix both classes' fields.
 */
namespace Peltevex.Http.Gacha
{
    public class SCGachaDevil : Peltevex.Http.Devil.SCDevil
    {
        public string desc;

        public SCGachaDevil() {}
        
        public SCGachaDevil(TALVORA.Common.Json.Reader __reader)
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
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
