/*
 * Extends SCDevil with a float rate. The reader constructor loops over the object's keys, reading
 * "rate" itself and passing any other key to SCDevil's parser. A null reader leaves every field at
 * its default.
 */
namespace Peltevex.Http.Gacha
{
    public class SCGachaRateDevil : Peltevex.Http.Devil.SCDevil
    {
        public float rate;

        public SCGachaRateDevil() {}
        
        public SCGachaRateDevil(TALVORA.Common.Json.Reader __reader)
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
            case "rate": 
                this.rate = __reader.GetToken().Float; 
                break;
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
