/*
 * Parses one tier record from a JSON object into three integers, need_point, rank and star,
 * reading key by key until the closing brace.
 */
using System;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
    public class SCBDPvpTier : SCDataImage {
        public int need_point;
        public int rank;
        public int star;
        /// <summary>
        /// The empty constructor leaves all three values at 0. The Reader constructor also returns
        /// with zeros when given null.
        /// </summary>
        public SCBDPvpTier() { }
        public SCBDPvpTier(Reader __reader) {
            if (__reader == null)
                return;

            for (;;) {
                Token t0 = __reader.GetToken();
                if (t0.type == Token.Type.ObjectBegin)
                    continue;
                if (t0.type == Token.Type.ObjectEnd)
                    break;
                __parseResponse(t0.GetString(), __reader);
            }
        }
        protected override void __parseResponse(string __key, Reader __reader) {
            switch (__key) {
                case "need_point": {
                        this.need_point = __reader.GetToken().Int;
                    }
                    break;
                case "rank": {
                        this.rank = __reader.GetToken().Int;
                    }
                    break;
                case "star": {
                        this.star = __reader.GetToken().Int;
                    }
                    break;
                default:
                    // Other keys go to the SCDataImage base parser, not to SkipValue as in the
                    // plain classes.
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
