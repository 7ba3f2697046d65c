/*
 * Holds one table read from a JSON object: a float average and an int array. The reader
 * constructor pulls tokens until the object's end and passes each key to __parseResponse, which
 * reads the matching value and leaves unseen fields at their defaults.
 */
namespace Peltevex.Http.Fusion
{
    public class SCResourceTable
    {
        public float material_avg;
        public int[] tgt_rarity;

        public SCResourceTable() {}
        
        /// <summary>
        /// With a null reader the constructor returns at once, leaving material_avg at 0 and
        /// tgt_rarity null. A leading ObjectBegin is skipped, so the reader may be placed either
        /// before or just after the opening brace.
        /// </summary>
        public SCResourceTable(TALVORA.Common.Json.Reader __reader)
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
        /// Each call must consume exactly one value, so that the next token the constructor reads
        /// is a key.
        /// </summary>
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "material_avg": 
                this.material_avg = __reader.GetToken().Float; 
                break;
            case "tgt_rarity": 
            {
                TALVORA.Common.Json.Token token = __reader.GetToken();
                // An ArrayEnd or a None token here leaves tgt_rarity null. "[]" gives an empty
                // array, and [3, 5] gives {3, 5}.
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                if (token.type == TALVORA.Common.Json.Token.Type.None) break;
                if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                {
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    while(true)
                    {
                        token = __reader.GetToken();
                        if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None) break;
                        list.Add(token.Int);
                    }
                    this.tgt_rarity = list.ToArray();
                    break;
                }
                break;
            }
            // Unknown keys have their value skipped; if nothing were read here, the constructor
            // would take that value as the next key.
            default: 
                __reader.SkipValue(); 
                break;
            }
        }
    }
}
