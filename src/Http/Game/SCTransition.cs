/*
 * Holds a string array named param, parsed from JSON on top of whatever SCData reads. The
 * constructor loops over keys and dispatches them; "param" is read here and every other key goes
 * to SCData's parser.
 */
namespace Peltevex.Http.Game
{
    public class SCTransition : SCData
    {
        public string[] param;

        public SCTransition() {}
        
        /// <summary>
        /// A null reader returns at once with param null.
        /// </summary>
        public SCTransition(TALVORA.Common.Json.Reader __reader)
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
        /// <summary>
        /// The array branch reads tokens until ArrayEnd or None and takes each one's String value,
        /// so the reply's element order is kept. A later "param" key replaces the earlier array
        /// rather than extending it.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "param": 
            {
                TALVORA.Common.Json.Token token = __reader.GetToken();
                // An ArrayEnd or a None token, or a non-array value, leaves param null. "[]"
                // gives an empty array, and ["a", "b"] gives {"a", "b"}.
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                if (token.type == TALVORA.Common.Json.Token.Type.None) break;
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                {
                    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                    while(true)
                    {
                        token = __reader.GetToken();
                        if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None) break;
                        list.Add(token.String);
                    }
                    this.param = list.ToArray();
                    break;
                }
                break;
            }
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
