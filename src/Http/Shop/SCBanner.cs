// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http.Shop
{
    /// <summary>
    /// id is an Int64 here, read with Long, unlike the Int32 id in SCData; the two types are
    /// unrelated.
    /// </summary>
    public class SCBanner
    {
        // お知らせデータ
        public Int64 id; // ID
        public String img; // 画像パス

        public SCBanner() { }
        /// <summary>
        /// A missing "id" leaves 0 and a missing "img" leaves null; a null reader gives the same
        /// result.
        /// </summary>
        public SCBanner(Reader __reader) {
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
                case "id":
                {
                    id = __reader.GetToken().Long;
                    break;
                }
                case "img":
                {
                    img = __reader.GetToken().String;
                    break;
                }
                default:
                {
                    // Any other key is skipped whole, so "id" and "img" are still found wherever
                    // they appear in the object.
                    __reader.SkipValue();
                    break;
                }
            }
        }
    }
}
