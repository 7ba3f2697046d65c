/*
 * Turns the JSON body of a PvP battle entry reply into typed fields: the enemy user, parties,
 * enemies, wave counters, items, stage data, the SCInGameTutorial data, the support list,
 * gimmicks, the battle type and the SCBattleBD bundle. The constructor walks the top-level object
 * key by key and hands each key to __parseResponse. That method reads exactly that key's value
 * from the shared reader, so the next token read is the following key. Arrays are gathered into
 * lists and then copied to arrays, nested objects are parsed by their own reader constructors, and
 * unknown keys go to the base Response parser.
 */
namespace Peltevex.Http.Battle
{
    public class PvpBattleEntryResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// Reference fields are assigned only when their key appears in the reply, so any absent
        /// key leaves its field null.
        /// </summary>
        public Peltevex.Http.User.SCUser enemy_user;
        public SCParty[] parties;
        public SCDevilEnemy[] enemies;

        /// <summary>
        /// wave_max and wave are read as plain ints, and a missing key leaves 0.
        /// </summary>
        public int wave_max;

        public int wave;

        public Peltevex.Http.Item.SCBattleItem[] item;

        public bool is_change;

        public string stage_name;

        public SCEnemySource[] enemy_src;

        public int stage_pos;

        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        public SCSummonerSupport[] smn_skl_support_list;

        public SCPvpGimmick[] gimmick;

        public int battle_type;

        public SCBattleBD btl_bd;

        // コンストラクタ
        public PvpBattleEntryResponse(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader yields an instance with every field at its default: null references, 0
            // and false.
            if (__reader == null) return;

            // Each pass reads one token. The opening brace is skipped, the closing brace ends the
            // loop, and any other token is taken as a key whose value __parseResponse consumes.
            // This depends on every branch reading its whole value; a branch that read too little
            // or too much would leave a value token to be misread as the next key.
            while (true)
            {
                TALVORA.Common.Json.Token __t = __reader.GetToken();
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;

                this.__parseResponse(__t.GetString(), __reader);
            }

        }

        // パース
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            // Each case starts with the reader positioned just after its key, on the value.
            switch (__key)
            {
                case "enemy_user":
                    this.enemy_user = new Peltevex.Http.User.SCUser(__reader);
                    break;
                // Array keys follow one pattern. A leading ArrayEnd or Undefined token leaves the
                // field null, and so does any other token except ArrayBegin, such as a JSON null.
                // ArrayBegin starts element reading. For example, [p1, null, p2] becomes a
                // three-entry array whose middle entry is null.
                case "parties":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCParty> __list = new System.Collections.Generic.List<SCParty>();
                            while (true)
                            {
                                // This is each element's first token. When it is an object's
                                // opening brace, the element constructor starts directly at the
                                // first key, which its loop handles just as well as a leading
                                // brace.
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                // Undefined stops element reading early, and the elements
                                // collected so far are still stored below.
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                // A JSON null element is kept as a null entry, so positions line
                                // up with the server array.
                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCParty(__reader));
                                }
                            }
                            // An empty array [] gives a zero-length array, not null.
                            this.parties = __list.ToArray();
                        }
                    }
                    break;
                // Same array pattern as parties, with SCDevilEnemy elements.
                case "enemies":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCDevilEnemy> __list = new System.Collections.Generic.List<SCDevilEnemy>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCDevilEnemy(__reader));
                                }
                            }
                            this.enemies = __list.ToArray();
                        }
                    }
                    break;
                case "wave_max":
                    this.wave_max = __reader.GetToken().Int;
                    break;
                case "wave":
                    this.wave = __reader.GetToken().Int;
                    break;
                // Same array pattern as parties, with SCBattleItem elements.
                case "item":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<Peltevex.Http.Item.SCBattleItem> __list = new System.Collections.Generic.List<Peltevex.Http.Item.SCBattleItem>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new Peltevex.Http.Item.SCBattleItem(__reader));
                                }
                            }
                            this.item = __list.ToArray();
                        }
                    }
                    break;
                case "is_change":
                    // A missing is_change key leaves false.
                    this.is_change = __reader.GetToken().Bool;
                    break;
                case "stage_name":
                    // A missing stage_name key leaves null.
                    this.stage_name = __reader.GetToken().String;
                    break;
                // Same array pattern as parties, with SCEnemySource elements.
                case "enemy_src":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCEnemySource> __list = new System.Collections.Generic.List<SCEnemySource>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCEnemySource(__reader));
                                }
                            }
                            this.enemy_src = __list.ToArray();
                        }
                    }
                    break;
                case "stage_pos":
                    this.stage_pos = __reader.GetToken().Int;
                    break;
                case "igt":
                    this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    break;
                // Same array pattern as parties, with SCSummonerSupport elements.
                case "smn_skl_support_list":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCSummonerSupport> __list = new System.Collections.Generic.List<SCSummonerSupport>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCSummonerSupport(__reader));
                                }
                            }
                            this.smn_skl_support_list = __list.ToArray();
                        }
                    }
                    break;
                // Same array pattern as parties, with SCPvpGimmick elements.
                case "gimmick":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<SCPvpGimmick> __list = new System.Collections.Generic.List<SCPvpGimmick>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new SCPvpGimmick(__reader));
                                }
                            }
                            this.gimmick = __list.ToArray();
                        }
                    }
                    break;
                case "battle_type":
                    this.battle_type = __reader.GetToken().Int;
                    break;
                // This constructor does not call SCBattleBD.Init, so btl_bd's skill arrays keep
                // server order until Init runs.
                case "btl_bd":
                    this.btl_bd = new SCBattleBD(__reader);
                    break;
                default:
                    // Keys not listed here go to TALVORA.Http.Response's parser with the reader,
                    // and that parser must consume the value for the loop above to stay aligned.
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
