/*
 * Reads an AI point table: an ai_type number and an array of SCAIPointSet condition entries. The
 * constructor walks the object's keys and reads point_set element by element, parsing each
 * non-null element with SCAIPointSet's reader constructor. Unknown keys are skipped.
 */
namespace Peltevex.Http.Battle
{
    public class SCAIPointTable
    {

        public int ai_type;

        /// <summary>
        /// Null when the key is absent, when its value does not start with an array token, or when
        /// the reader was null. An empty [] gives a zero-length array.
        /// </summary>
        public SCAIPointSet[] point_set;

        // デフォルトコンストラクタ
        public SCAIPointTable()
        {
        }



        // コンストラクタ
        public SCAIPointTable(TALVORA.Common.Json.Reader __reader)
        {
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
                case "ai_type":
                    this.ai_type = __reader.GetToken().Int;
                    break;
                case "point_set":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCAIPointSet> __list = new System.Collections.Generic.List<SCAIPointSet>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                // An Undefined token ends the element loop early, and the entries
                                // read so far are still stored.
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                // A null element stays in the array as a null entry, so code
                                // indexing point_set has to allow for it.
                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCAIPointSet(__reader));
                                }
                            }
                            this.point_set = __list.ToArray();
                        }
                    }
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
