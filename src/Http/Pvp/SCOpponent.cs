/*
 * Parses one opponent object: an SCUser, smn_lv, is_awaken, an array of SCDevil, and integer
 * fields such as tier and ranking_point. The constructor loop skips ObjectBegin, stops at
 * ObjectEnd and passes each key to __parseResponse, which reads the value. Unknown keys have their
 * value consumed with SkipValue, so the next token read is again a key.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
    public class SCOpponent {
        public Peltevex.Http.User.SCUser user;
        public int smn_lv;
        public bool is_awaken;
        public Peltevex.Http.Devil.SCDevil[] devils;
        public int battle_speed;
        public int tier;
        public int ranking_point;
        public int reward_pvp_coin;
        public int use_point;
        /// <summary>
        /// Leaves every field at 0, false or null.
        /// </summary>
        public SCOpponent() { }
        public SCOpponent(Reader __reader) {
            if (__reader == null)
                return;

            // The loop also runs correctly when an enclosing array loop has already consumed this
            // object's ObjectBegin, as PvpOpponentGetResponse does.
            for (;;) {
                Token t0 = __reader.GetToken();
                if (t0.type == Token.Type.ObjectBegin)
                    continue;
                if (t0.type == Token.Type.ObjectEnd)
                    break;
                __parseResponse(t0.GetString(), __reader);
            }
        }
        protected virtual void __parseResponse(string __key, Reader __reader) {
            switch (__key) {
                case "user": {
                        // The nested SCUser object is read by its own constructor from the shared
                        // reader.
                        this.user = new Peltevex.Http.User.SCUser(__reader);
                    }
                    break;
                case "smn_lv": {
                        this.smn_lv = __reader.GetToken().Int;
                    }
                    break;
                case "is_awaken": {
                        this.is_awaken = __reader.GetToken().Bool;
                    }
                    break;
                case "devils": {
                        Token t0 = __reader.GetToken();
                        // ArrayEnd or None leaves devils null. ArrayBegin collects elements until
                        // ArrayEnd or None, storing JSON nulls as null slots.
                        if (t0.type == Token.Type.ArrayEnd)
                            break;
                        if (t0.type == Token.Type.None)
                            break;
                        if (t0.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
                            for (;;) {
                                t0 = __reader.GetToken();
                                if (t0.type == Token.Type.ArrayEnd)
                                    break;
                                if (t0.type == Token.Type.None)
                                    break;
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
                            }
                            // The array length equals the number of elements seen, nulls included,
                            // so three entries with one null give length 3.
                            this.devils = __list.ToArray();
                        }
                    }
                    break;
                case "battle_speed": {
                        this.battle_speed = __reader.GetToken().Int;
                    }
                    break;
                case "tier": {
                        this.tier = __reader.GetToken().Int;
                    }
                    break;
                case "ranking_point": {
                        this.ranking_point = __reader.GetToken().Int;
                    }
                    break;
                case "reward_pvp_coin": {
                        this.reward_pvp_coin = __reader.GetToken().Int;
                    }
                    break;
                case "use_point": {
                        this.use_point = __reader.GetToken().Int;
                    }
                    break;
                default:
                    // Unknown keys are skipped rather than passed to a base class, because
                    // SCOpponent has no base parser.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
