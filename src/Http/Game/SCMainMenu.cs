/*
 * Holds one main menu entry read from JSON: an integer id, an integer badge and an overlay string.
 * The constructor feeds each key to __parseResponse until the closing brace. Unknown keys have
 * their value skipped, which keeps the next token a key, and absent keys leave 0 or null.
 */
namespace Peltevex.Http.Game
{
    public class SCMainMenu
    {
        public int id;
        public int badge;
        public string overlay;

        public SCMainMenu() {}
        
        public SCMainMenu(TALVORA.Common.Json.Reader __reader)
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
            case "id": 
                this.id = __reader.GetToken().Int; 
                break;
            case "badge": 
                this.badge = __reader.GetToken().Int; 
                break;
            case "overlay": 
                this.overlay = __reader.GetToken().String; 
                break;
            default: 
                __reader.SkipValue(); 
                break;
            }
        }
    
    }
}
