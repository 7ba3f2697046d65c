/*
 * Holds the "usr" object of an ExchangeSell reply and keeps only its integer macca. The
 * constructor reads keys until ObjectEnd and hands each to __parseResponse, which skips the value
 * of any other key so the reader stays on key boundaries.
 */
namespace Peltevex.Http.Gacha
{
    public class SCExchangeSell
    {
        public int macca;

        public SCExchangeSell() {}
        
        public SCExchangeSell(TALVORA.Common.Json.Reader __reader)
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
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "macca": 
                this.macca = __reader.GetToken().Int; 
                break;
            default: 
                __reader.SkipValue(); 
                break;
            }
        }
    
    }
}
