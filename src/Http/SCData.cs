// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http
{
    public class SCData
    {
        // 共通データのベースクラス
        // ここにidとnameだけを格納
        public Int32 id;
        public String name;

        public SCData() { }
        public SCData(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        /// <summary>
        /// "id" is read with Int into an Int32 and "name" with String. Any other key is skipped,
        /// and SCDataImage and SCDataNum send their unhandled keys here.
        /// </summary>
        protected virtual void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                case "id":
                {
                    id = __reader.GetToken().Int;
                    break;
                }
                case "name":
                {
                    name = __reader.GetToken().String;
                    break;
                }
                default:
                {
                    __reader.SkipValue();
                    break;
                }
            }
        }
        /// <summary>
        /// Virtual so that a subclass can return its own type. The base version builds a new SCData
        /// and copies id and name through copyTo.
        /// </summary>
        public virtual SCData clone() {
            SCData data = new SCData();
            copyTo(data);
            return data;
        }

        /// <summary>
        /// Uses "as", so it returns null instead of throwing when the clone is not a T.
        /// </summary>
        public T clone<T>() where  T : class
        {
            return this.clone() as T;
        }

        /// <summary>
        /// Copies field by field; the target gets the same name string reference, not a duplicate
        /// string.
        /// </summary>
        public void copyTo(SCData data)
        {
            data.id = this.id;
            data.name = this.name;
        }
    }
}
