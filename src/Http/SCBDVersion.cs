// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http
{
    /// <summary>
    /// Holds two strings from one JSON object. Keys other than "type" and "version" are skipped,
    /// and a missing key leaves its field null.
    /// </summary>
    public class SCBDVersion
    {
        // バージョン情報
        public String type; // データタイプ
        public String version; // ファイル名/バージョン

        public SCBDVersion() { }
        /// <summary>
        /// Same key loop as the other readers here: ObjectBegin is skipped, ObjectEnd stops, and
        /// every other token is a key passed to __parseResponse.
        /// </summary>
        public SCBDVersion(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        protected virtual void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                case "type":
                {
                    type = __reader.GetToken().String;
                    break;
                }
                case "version":
                {
                    version = __reader.GetToken().String;
                    break;
                }
                default:
                {
                    __reader.SkipValue();
                    break;
                }
            }
        }
    }
}
