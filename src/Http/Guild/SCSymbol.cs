/*
 * Builds a symbol record from a streamed JSON reader. The reader constructor pulls tokens until
 * the object closes and hands each key to __parseResponse, which fills id or the int list and
 * skips the value of any other key so the shared reader stays aligned.
 */
namespace Peltevex.Http.Guild {
    using System;
    using System.Collections.Generic;

    /**
     * <summary>symbol info</summary>
     */
    public class SCSymbol {

        /**
         * <summary>symbol id</summary>
         */
        public int id;

        /**
         * <summary>symbol id list</summary>
         */
        public int[] list;

        /**
        * <summary> default constructor</summary>
        */
        public SCSymbol() {
        }

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public SCSymbol(TALVORA.Common.Json.Reader __reader) {
            // A null reader returns before any token is read, so id stays 0 and list stays null,
            // the same as with the default constructor.
            if (__reader == null) {
                return;
            }
            // Each pass reads one key. An ObjectBegin token is skipped, so the loop works whether
            // or not a caller already consumed the opening brace. ObjectEnd ends this object.
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // __parseResponse must consume exactly this key's value, so that the next GetToken
                // lands on the following key or on the closing ObjectEnd.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            TALVORA.Common.Json.Token __token;
            switch (__key) {
                case "id": id = __reader.GetToken().Int; break;
                case "list":
                    __token = __reader.GetToken();
                    // Only an ArrayBegin token starts a list; any other first token leaves list
                    // unchanged. For [4, 9] the tokens are ArrayBegin, 4, 9, ArrayEnd, giving list
                    // {4, 9}, while [] gives a zero-length array rather than null.
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<int> __tlist = new List<int>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }

                                    // There is no Null branch here, so every element token is
                                    // converted with Int whatever its type.
                                    __tlist.Add(__token.Int);
                                }
                                list = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                default:
                    // The value of an unknown key must be skipped, or the next key read would be
                    // taken from inside that value.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
