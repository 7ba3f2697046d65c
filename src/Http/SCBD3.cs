// This file contains auto-generated serialization code.
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
namespace Peltevex.Http
{
    /// <summary>
    /// Holds twelve arrays, each filled from the JSON key of the same name in one object. A field
    /// stays null when its key is absent or its value is not an array. A JSON null inside an array
    /// becomes a null element, so code reading these arrays must check each element as well as the
    /// array itself.
    /// </summary>
    public class SCBD3
    {
        /// <summary>
        /// Element types come from several sibling namespaces. The two SCData arrays, dvl_skl_attr
        /// and ai_name, keep only an id and a name per entry.
        /// </summary>
        public Peltevex.Http.Summoner.SCBD[] smn;
        public Peltevex.Http.SummonerSkill.SCBD[] smn_skl;
        public Peltevex.Http.Battle.SCAIPointTable[] ai_ptbl;
        public Peltevex.Http.DevilSkill.SCBD[] dvl_skl;
        public Peltevex.Http.DevilSkill.SCBDSkillLevelAffect[] skl_lv;
        public SCData[] dvl_skl_attr;
        public Peltevex.Http.Dungeon.SCGDSchedule[] gd_schedule;
        public SCData[] ai_name;
        public Peltevex.Http.Devil.SCSpeak[] dvl_speak;
        public Peltevex.Http.Devil.SCBDVoice[] dvl_vo;
        public Peltevex.Http.Event.SCBD[] events;
        public Peltevex.Http.Battle.SCBDBadStatus[] skl_bad;

        /// <summary>
        /// Leaves every array null, the same state that a JSON object with none of the twelve keys
        /// produces.
        /// </summary>
        public SCBD3() { }
        /// <summary>
        /// Reads one JSON object key by key. Each token that is not ObjectBegin or ObjectEnd is
        /// taken as a key name and handed to __parseResponse, which must consume that key's whole
        /// value so the next GetToken lands on the following key or on ObjectEnd. For
        /// {"smn":[...],"foo":1}, ObjectBegin is skipped, "smn" fills smn, "foo" falls to the
        /// default case and is skipped, and ObjectEnd ends the loop.
        /// </summary>
        public SCBD3(Reader __reader) {
            // A null reader yields the same empty object as the parameterless constructor.
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                // Skipping ObjectBegin rather than requiring it lets this constructor work whether
                // or not the caller has already consumed the opening brace, as the array loops in
                // __parseResponse do for their elements.
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        /// <summary>
        /// Dispatches on the key, and every case reads exactly the tokens of its value. The twelve
        /// array cases share one pattern, traced under "smn"; only the element type and the target
        /// field differ.
        /// </summary>
        protected virtual void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                // Example: "smn":[{…},null,{…}] gives the tokens ArrayBegin, ObjectBegin…, Null,
                // ObjectBegin…, ArrayEnd. smn ends up with three entries and a null at index 1.
                case "smn":
                {
                    {
                        Token __token = __reader.GetToken();
                        // An ArrayEnd or Unknown as the first value token leaves smn unchanged.
                        // This break leaves the switch, not a loop.
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        // Any other first token, such as a JSON null for the whole value, has
                        // already been read and is dropped, so smn keeps its previous value.
                        if (__token.type == Token.Type.ArrayBegin) {
                            // Elements collect in a list because the count is only known at
                            // ArrayEnd; ToArray then gives smn its exact length.
                            List<Peltevex.Http.Summoner.SCBD> __list = new List<Peltevex.Http.Summoner.SCBD>();
                            for (;;) {
                                __token = __reader.GetToken();
                                // For [] this fires on the first pass, so smn becomes a
                                // zero-length array, not null.
                                if (__token.type == Token.Type.ArrayEnd) break;
                                // Unknown stops the loop early, but the elements read so far are
                                // still stored by the ToArray below.
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    // Null entries are kept so that element indexes match
                                    // positions in the JSON array.
                                    __list.Add(null);
                                    continue;
                                }
                                // The element constructor continues on the same reader, right
                                // after the element's first token. The next pass resumes wherever
                                // that constructor stopped.
                                __list.Add(new Peltevex.Http.Summoner.SCBD(__reader));
                            }
                            // Assigned only after the loop, so a key that appears twice replaces
                            // the first array instead of extending it.
                            smn = __list.ToArray();
                        }
                    }
                    break;
                }
                case "smn_skl":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.SummonerSkill.SCBD> __list = new List<Peltevex.Http.SummonerSkill.SCBD>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.SummonerSkill.SCBD(__reader));
                            }
                            smn_skl = __list.ToArray();
                        }
                    }
                    break;
                }
                case "ai_ptbl":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Battle.SCAIPointTable> __list = new List<Peltevex.Http.Battle.SCAIPointTable>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Battle.SCAIPointTable(__reader));
                            }
                            ai_ptbl = __list.ToArray();
                        }
                    }
                    break;
                }
                // The cases do not depend on one another, so dvl_skl and skl_lv are parsed in
                // whatever order their keys appear in the JSON.
                case "dvl_skl":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.DevilSkill.SCBD> __list = new List<Peltevex.Http.DevilSkill.SCBD>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.DevilSkill.SCBD(__reader));
                            }
                            dvl_skl = __list.ToArray();
                        }
                    }
                    break;
                }
                // skl_lv and dvl_skl come from separate keys, so each array is filled on its own
                // and their lengths need not match.
                case "skl_lv":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.DevilSkill.SCBDSkillLevelAffect> __list = new List<Peltevex.Http.DevilSkill.SCBDSkillLevelAffect>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.DevilSkill.SCBDSkillLevelAffect(__reader));
                            }
                            skl_lv = __list.ToArray();
                        }
                    }
                    break;
                }
                // Entries here are plain SCData, so the SCData parser keeps only "id" and "name"
                // and skips any other keys in each entry.
                case "dvl_skl_attr":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<SCData> __list = new List<SCData>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                // SCData's constructor skips an ObjectBegin if it sees one, so it
                                // reads correctly even though this loop has already consumed the
                                // element's opening token.
                                __list.Add(new SCData(__reader));
                            }
                            dvl_skl_attr = __list.ToArray();
                        }
                    }
                    break;
                }
                // An absent gd_schedule key and a non-array value both leave the field null, so
                // the two cases look the same afterwards.
                case "gd_schedule":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Dungeon.SCGDSchedule> __list = new List<Peltevex.Http.Dungeon.SCGDSchedule>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Dungeon.SCGDSchedule(__reader));
                            }
                            gd_schedule = __list.ToArray();
                        }
                    }
                    break;
                }
                // ai_name uses the same SCData element type as dvl_skl_attr, so both arrays share
                // the id and name layout.
                case "ai_name":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<SCData> __list = new List<SCData>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new SCData(__reader));
                            }
                            ai_name = __list.ToArray();
                        }
                    }
                    break;
                }
                // dvl_speak and dvl_vo both take Devil namespace types, but they are separate
                // arrays filled from separate keys.
                case "dvl_speak":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Devil.SCSpeak> __list = new List<Peltevex.Http.Devil.SCSpeak>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Devil.SCSpeak(__reader));
                            }
                            dvl_speak = __list.ToArray();
                        }
                    }
                    break;
                }
                case "dvl_vo":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Devil.SCBDVoice> __list = new List<Peltevex.Http.Devil.SCBDVoice>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Devil.SCBDVoice(__reader));
                            }
                            dvl_vo = __list.ToArray();
                        }
                    }
                    break;
                }
                case "events":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Event.SCBD> __list = new List<Peltevex.Http.Event.SCBD>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Event.SCBD(__reader));
                            }
                            // events is assigned even when Unknown cut the array short, so a
                            // partial array looks the same as a complete one.
                            events = __list.ToArray();
                        }
                    }
                    break;
                }
                case "skl_bad":
                {
                    {
                        Token __token = __reader.GetToken();
                        if (__token.type == Token.Type.ArrayEnd) break;
                        if (__token.type == Token.Type.Unknown) break;
                        if (__token.type == Token.Type.ArrayBegin) {
                            List<Peltevex.Http.Battle.SCBDBadStatus> __list = new List<Peltevex.Http.Battle.SCBDBadStatus>();
                            for (;;) {
                                __token = __reader.GetToken();
                                if (__token.type == Token.Type.ArrayEnd) break;
                                if (__token.type == Token.Type.Unknown) break;
                                if (__token.type == Token.Type.Null) {
                                    __list.Add(null);
                                    continue;
                                }
                                __list.Add(new Peltevex.Http.Battle.SCBDBadStatus(__reader));
                            }
                            skl_bad = __list.ToArray();
                        }
                    }
                    break;
                }
                // Keys outside the twelve above are consumed with SkipValue so the object loop
                // stays in step. Without this, the next GetToken would read the unknown key's
                // value as if it were a key.
                default:
                {
                    __reader.SkipValue();
                    break;
                }
            }
        }
    }
}
