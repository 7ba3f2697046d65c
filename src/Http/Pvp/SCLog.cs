/*
 * Parses one log entry object: an id, an SCUser, smn_lv and is_awaken, an array of SCDevil, and
 * several integer and long fields. The constructor loop reads keys until ObjectEnd and dispatches
 * each to __parseResponse, which reads the matching value from the same reader. Nested user and
 * devils objects are built by their own constructors from that reader, and unknown keys are
 * skipped with SkipValue.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp {
    public class SCLog {
        public long uniq_id;
        public Peltevex.Http.User.SCUser user;
        public int smn_lv;
        public bool is_awaken;
        public Peltevex.Http.Devil.SCDevil[] devils;
        public int battle_speed;
        public int result;
        public long result_time;
        public int reward_pvp_coin;
        public int use_point;
        public int revenge;
        public SCLog() { }
        /// <summary>
        /// A null reader returns at once, leaving every field at its default; the empty constructor
        /// gives the same result.
        /// </summary>
        public SCLog(Reader __reader) {
            if (__reader == null)
                return;

            // ObjectBegin is skipped rather than required, so this constructor works both on a
            // fresh object and when an array loop has already consumed the element's opening
            // token.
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
                case "uniq_id": {
                        this.uniq_id = __reader.GetToken().Long;
                    }
                    break;
                case "user": {
                        // SCUser receives the reader with the value's first token still unread.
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
                        // ArrayEnd or None as the first token leaves devils null. Only ArrayBegin
                        // fills it, so an empty array gives zero entries.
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
                                // Null elements are kept, so [d1, null] becomes a two-slot array
                                // with the second slot null.
                                if (t0.type == Token.Type.Null)
                                    __list.Add(null);
                                else
                                    __list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
                            }
                            this.devils = __list.ToArray();
                        }
                    }
                    break;
                case "battle_speed": {
                        this.battle_speed = __reader.GetToken().Int;
                    }
                    break;
                case "result": {
                        this.result = __reader.GetToken().Int;
                    }
                    break;
                case "result_time": {
                        // result_time and uniq_id are read as Long; the other scalar keys are read
                        // as Int or Bool.
                        this.result_time = __reader.GetToken().Long;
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
                case "revenge": {
                        this.revenge = __reader.GetToken().Int;
                    }
                    break;
                default:
                    // Skipping the value keeps the reader aligned, so the loop's next token is a
                    // key.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
