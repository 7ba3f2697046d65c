/*
 * Extends SCData with an integer read from the "num" key and passes every other key to the SCData
 * parser, so id and name are filled in the same pass. It does not override clone or copyTo, so
 * cloning returns a plain SCData holding only id and name.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http
{
    public class SCDataNum : SCData
    {
        public Int32 num;

        public SCDataNum () {
        }
        public SCDataNum (Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        protected override void __parseResponse (String __key, Reader __reader) {
            switch (__key) {
                case "num":
                    {
                        num = __reader.GetToken().Int;
                        break;
                    }
                default:
                    {
                        base.__parseResponse(__key, __reader);
                        break;
                    }
            }
        }
    }
}
