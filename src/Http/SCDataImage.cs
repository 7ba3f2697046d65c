// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http
{
    public class SCDataImage : SCData
    {
        // ベース：画像も保持するデータのベースクラス
        // ここにidとnameとはgeてしか格納しない
        public String img;

        public SCDataImage() { }
        public SCDataImage(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        /// <summary>
        /// Handles "img" itself and passes every other key, including "id" and "name", to SCData's
        /// parser, so one pass fills all three fields.
        /// </summary>
        protected override void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                case "img":
                {
                    img = __reader.GetToken().String;
                    break;
                }
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
        /// <summary>
        /// Overrides clone so that a cloned SCDataImage keeps its img; the base version would
        /// produce a plain SCData.
        /// </summary>
        public override SCData clone()
        {
            var data = new SCDataImage();
            copyTo(data);
            return data;
        }

        /// <summary>
        /// An overload, not an override. clone calls it because data is typed SCDataImage there,
        /// while a call through an SCData-typed reference runs the base copyTo and skips img.
        /// </summary>
        public void copyTo(SCDataImage data)
        {
            base.copyTo(data);
            data.img = this.img;
        }
    }
}
