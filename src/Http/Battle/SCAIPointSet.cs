/*
 * Reads one JSON object of four integer fields into a plain data holder, and skips any other key
 * with SkipValue.
 */
namespace Peltevex.Http.Battle
{
    public class SCAIPointSet
    {// BTL_AI_POINTの条件式

        public int condition;

        public int ref_;

        public int calc_op;

        public int value;

        // デフォルトコンストラクタ
        public SCAIPointSet()
        {
        }



        // コンストラクタ
        public SCAIPointSet(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves all four fields at 0, the same as the default constructor.
            if (__reader == null) return;

            while (true)
            {
                TALVORA.Common.Json.Token __t = __reader.GetToken();
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;

                this.__parseResponse(__t.GetString(), __reader);
            }

        }

        // パース
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                case "condition":
                    this.condition = __reader.GetToken().Int;
                    break;
                // The JSON key is matched as "ref_", trailing underscore included, the same as the
                // field name.
                case "ref_":
                    this.ref_ = __reader.GetToken().Int;
                    break;
                case "calc_op":
                    this.calc_op = __reader.GetToken().Int;
                    break;
                case "value":
                    this.value = __reader.GetToken().Int;
                    break;
                default:
                    // Unrecognised values are skipped whole, so the constructor's loop next reads
                    // a key or the closing brace.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
