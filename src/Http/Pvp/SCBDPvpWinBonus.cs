/*
 * Parses a JSON object into three integers, dmg, hp and pt, one key at a time until the closing
 * brace.
 */
using System;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
    public class SCBDPvpWinBonus {
        public int dmg;
        public int hp;
        public int pt;
        public SCBDPvpWinBonus() { }
        public SCBDPvpWinBonus(Reader __reader) {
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
        /// <summary>
        /// This method is virtual, so a subclass can handle more keys and fall back here.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader) {
            switch (__key) {
                case "dmg": {
                        this.dmg = __reader.GetToken().Int;
                    }
                    break;
                case "hp": {
                        this.hp = __reader.GetToken().Int;
                    }
                    break;
                case "pt": {
                        this.pt = __reader.GetToken().Int;
                    }
                    break;
                default:
                    // The value of an unknown key is skipped; without this, the constructor's loop
                    // would read that value as the next key.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
