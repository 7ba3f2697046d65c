/*
 * Reads one assist prize entry, three ints named num, id and type, from a JSON object. Absent keys
 * stay 0 and unknown keys are skipped.
 */
namespace Peltevex.Http.Battle
{
    public class SCAssistPrize
    {

        public int num;

        public int id;

        public int type;

        // デフォルトコンストラクタ
        public SCAssistPrize()
        {
        }

        

        // コンストラクタ
        public SCAssistPrize(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader gives the same all-zero instance as the default constructor.
            if(__reader == null) return;
            
            while (true)
            {
                TALVORA.Common.Json.Token __t = __reader.GetToken();
                if( __t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
                if( __t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;

                this.__parseResponse( __t.GetString(), __reader );
            }
            
        }

        // パース
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
                case "num":
                    this.num = __reader.GetToken().Int;
                    break;
                case "id":
                    this.id = __reader.GetToken().Int;
                    break;
                case "type":
                    this.type = __reader.GetToken().Int;
                    break;
                default:
                    // SkipValue consumes the whole value of an unknown key, so the loop's next
                    // token is the next key or the closing brace.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
