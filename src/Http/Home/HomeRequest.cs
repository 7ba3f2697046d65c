/*
 * Defines the home call and the tree of structs its reply is read into. A caller uses Create or
 * Create(is_ar). The private constructor stores the flag and runs Setting, which fixes endpoint,
 * server, user agent, key and timeout and registers the request with TALVORA.Http.Manager.
 * SetupField adds is_ar to the connection. Parse wraps the reply text in one JSON reader, builds a
 * HomeResponse from it and copies that response's result code and message back onto the request.
 * HomeResponse and its nested structs each parse themselves with the same key loop, passing the
 * shared reader down so every nested constructor consumes only its own value.
 */
namespace Peltevex.Http.Home {
    using System;
    using System.Collections.Generic;

    /**
     * <summary>/home request</summary>
     */
    public class HomeRequest : TALVORA.Http.Request {

        /**
        * <summary> AR request flag </summary>
        */
        public int is_ar;

        /**
         * <summary>default constructor</summary>
         */
        private HomeRequest() {
           // Create() comes here and leaves is_ar at 0, so the field still goes out, as "0".
           Setting();
        }

        /**
        * <summary> optional field constructor </summary>
        */
        private HomeRequest(int is_ar) {

           // The flag is stored before Setting runs, so it already holds the caller's value when
           // Setting hands the instance to the manager.
           this.is_ar = is_ar;

           Setting();
        }

        /**
         * <summary>common Setting</summary>
         */
        private void Setting() {
            Url = "Home.do";
            // Server and UserAgent are both taken from the manager's "sim" entries at the moment
            // the request is built.
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            // The timeout is 5, half the 10 that the item list call uses.
            TimeoutTime = 5f;
            IsPostMethod = false;
            // Registration happens inside construction, so every Create call has already added a
            // request to the manager, even if the caller discards the result.
            TALVORA.Http.Manager.Add(this);
        }

        /**
        * <summary>static constructor</summary>
        */
        public static HomeRequest Create() {
            return new HomeRequest();
        }

        /**
        * <summary>static constructor</summary>
        */
        public static HomeRequest Create(int is_ar) {
            // Both constructors are private, so these two factories are the only way to build the
            // request from outside the class.
            return new HomeRequest(is_ar);
        }

        /**
         * <summary>Setting post field</summary>
        */
        protected override void SetupField(TALVORA.Http.Connection __hc) {

            // is_ar is sent as decimal text: Create(1) sends is_ar "1", and Create() sends "0".
            __hc.AddField("is_ar", is_ar.ToString()); // AR request flag
        }

        /**
         * <summary>packet convert inherited class</summary>
         */
        protected override TALVORA.Http.Response Parse(string __text) {

            // The whole reply body goes into one reader, which HomeResponse and every nested
            // struct then consume in turn.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            HomeResponse __response           = new HomeResponse(__reader);

            // These are copied only after the full reply has been parsed, so they reflect whatever
            // keys the reply carried.
            ResCode = __response.res_code;
            ErrMsg  = __response.msg;

            // type create
            return __response;
        }
    }

    /**
     * <summary>home response</summary>
     */
    public class HomeResponse : TALVORA.Http.Response {

        /**
         * <summary> main menu info</summary>
         */
        public Peltevex.Http.Game.SCMainMenu[] menus;

        /**
         * <summary> user info</summary>
         */
        public Peltevex.Http.User.SCUser usr;

        /**
         * <summary>uniq of party characters (index is party number)</summary>
         */
        public int[] party;

        /**
         * <summary>possessing present num</summary>
         */
        public int present_num;

        /**
         * <summary>number of friend request</summary>
         */
        public int friend_request_count;

        /**
         * <summary>number of mission conducting</summary>
         */
        public int mission_count;

        /**
         * <summary>is ordered</summary>
         */
        public bool is_order;

        /**
         * <summary>shortcut emblem info of main menu</summary>
         */
        public SCShortCut short_cut;

        /**
         * <summary>home banners</summary>
         */
        public SCBanner[] banners;

        /**
         * <summary>login_bonus info</summary>
         */
        public Peltevex.Http.LoginBonus.SCLoginBonus login_bonus;

        /**
         * <summary>faq URL string</summary>
         */
        public string faq;

        /**
         * <summary>announced challenge_task</summary>
         */
        public Peltevex.Http.ChallengeTask.SCChallengeTask challenge_task;

        /**
         * <summary>challenge_task_reward possession num</summary>
         */
        public int challenge_task_reward_num;

        /**
         * <summary>Tutorial struct</summary>
         */
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        /**
         * <summary>offer info</summary>
         */
        public Peltevex.Http.Offer.SCOffer offer;

        /**
         * <summary>offer_id for growth</summary>
         */
        public long growup_offer_id;

        /**
         * <summary>first offer gacha info</summary>
         */
        public Peltevex.Http.Offer.SCOfferGacha ofr_gch;

        /**
         * <summary>next offer gacha info</summary>
         */
        public Peltevex.Http.Offer.SCOfferGachaNext next_ofr_gch;

        /**
         * <summary>recommendation item</summary>
         */
        public Peltevex.Http.Shop.SCProductItem reccomend_item;

        /**
         * <summary>tier reward</summary>
         */
        public SCPvpTier tier_reward;

        /**
         * <summary>rank reward</summary>
         */
        public SCPvpRank rank_reward;

        /**
         * <summary>GrowupDungeon play status</summary>
         */
        public bool is_gd_playing;

        /**
         * <summary>GrowupDungeon_id</summary>
         */
        public int gd_id;

        /**
         * <summary>awake items</summary>
         */
        public Peltevex.Http.Item.SCItem[] awake_items;

        /**
         * <summary>daily prizes around</summary>
         */
        public Peltevex.Http.Prize.SCDailyPrize[] daily_prizes;

        /**
         * <summary>daily effects</summary>
         */
        public Peltevex.Http.Prize.SCDailyEffect[] daily_effects;

        /**
         * <summary>download flag</summary>
         */
        public bool is_download;

        /**
         * <summary>special offer publication</summary>
         */
        public bool is_ofr;

        /**
         * <summary>new special offer publication</summary>
         */
        public bool is_new_ofr;

        /**
         * <summary>Record event type info for AppsFlyer</summary>
         */
        public string[] apps_flyer_event_list;

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public HomeResponse(TALVORA.Common.Json.Reader __reader) {
            // With a null reader every field keeps its default: null arrays and objects, 0 counts
            // and false flags.
            if (__reader == null) {
                return;
            }
            // Each pass reads a key token. ObjectBegin is skipped, so the loop works whether the
            // opening brace is still pending or was already consumed by a caller. ObjectEnd stops
            // the loop.
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // Keys are handled in whatever order the reply lists them, and a key that appears
                // twice overwrites the earlier value.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            // The same __token variable serves every array case, and each case reads the token
            // that follows its key.
            TALVORA.Common.Json.Token __token;
            switch (__key) {
                // Every array case has the same shape. The first token must be ArrayBegin, or the
                // field is left untouched and stays null. Elements are then read until ArrayEnd or
                // a None token.
                case "menus":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.Game.SCMainMenu> __tlist = new List<Peltevex.Http.Game.SCMainMenu>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    // A None token also ends the element loop, so the array built
                                    // so far is still stored below.
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    // A null element is kept as a null entry, so [{...}, null]
                                    // yields two entries and callers must check each one.
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // The element's opening token was consumed just above, so the
                                    // SCMainMenu constructor is handed the reader already past it.
                                    __tlist.Add(new Peltevex.Http.Game.SCMainMenu(__reader));
                                }
                                // An empty [] gives a zero-length array, not null.
                                menus = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                // Unlike array elements, here the value's first token has not yet been read when
                // the nested constructor gets the reader.
                case "usr": usr = new Peltevex.Http.User.SCUser(__reader); break;
                case "party":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                // party holds plain ints, so unlike the object arrays it has no
                                // Null branch.
                                List<int> __tlist = new List<int>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }

                                    // Each element token is converted with Int whatever its type;
                                    // for example, [12, 0, 7] gives party {12, 0, 7}.
                                    __tlist.Add(__token.Int);
                                }
                                party = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                // Each scalar case reads exactly one token, the value, and converts it with Int,
                // Bool, String or Long to match the field.
                case "present_num": present_num = __reader.GetToken().Int; break;
                case "friend_request_count": friend_request_count = __reader.GetToken().Int; break;
                case "mission_count": mission_count = __reader.GetToken().Int; break;
                case "is_order": is_order = __reader.GetToken().Bool; break;
                // SCShortCut is defined below. It skips the ObjectBegin itself and reads until its
                // own ObjectEnd.
                case "short_cut": short_cut = new SCShortCut(__reader); break;
                case "banners":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<SCBanner> __tlist = new List<SCBanner>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // Each banner runs SCBanner's key loop below, which stops at
                                    // that banner's ObjectEnd and leaves the reader on the next
                                    // element.
                                    __tlist.Add(new SCBanner(__reader));
                                }
                                banners = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                case "login_bonus": login_bonus = new Peltevex.Http.LoginBonus.SCLoginBonus(__reader); break;
                case "faq": faq = __reader.GetToken().String; break;
                case "challenge_task": challenge_task = new Peltevex.Http.ChallengeTask.SCChallengeTask(__reader); break;
                case "challenge_task_reward_num": challenge_task_reward_num = __reader.GetToken().Int; break;
                case "igt": igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader); break;
                case "offer": offer = new Peltevex.Http.Offer.SCOffer(__reader); break;
                // This is the only Long read in this struct, matching the 64-bit field; the other
                // counters are int.
                case "growup_offer_id": growup_offer_id = __reader.GetToken().Long; break;
                case "ofr_gch": ofr_gch = new Peltevex.Http.Offer.SCOfferGacha(__reader); break;
                case "next_ofr_gch": next_ofr_gch = new Peltevex.Http.Offer.SCOfferGachaNext(__reader); break;
                case "reccomend_item": reccomend_item = new Peltevex.Http.Shop.SCProductItem(__reader); break;
                // Both reward structs are defined below. SCPvpTier extends the Pvp reward type and
                // passes its unmatched keys to that base handler.
                case "tier_reward": tier_reward = new SCPvpTier(__reader); break;
                case "rank_reward": rank_reward = new SCPvpRank(__reader); break;
                case "is_gd_playing": is_gd_playing = __reader.GetToken().Bool; break;
                case "gd_id": gd_id = __reader.GetToken().Int; break;
                case "awake_items":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.Item.SCItem> __tlist = new List<Peltevex.Http.Item.SCItem>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // The awake items are read one object at a time, with nulls
                                    // kept, as for menus.
                                    __tlist.Add(new Peltevex.Http.Item.SCItem(__reader));
                                }
                                awake_items = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                case "daily_prizes":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.Prize.SCDailyPrize> __tlist = new List<Peltevex.Http.Prize.SCDailyPrize>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // Daily prizes follow the same element rules, so a None token
                                    // ends the list early with the entries read so far.
                                    __tlist.Add(new Peltevex.Http.Prize.SCDailyPrize(__reader));
                                }
                                daily_prizes = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                case "daily_effects":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.Prize.SCDailyEffect> __tlist = new List<Peltevex.Http.Prize.SCDailyEffect>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // Daily effects are built the same way, each from the
                                    // element's keys up to its ObjectEnd.
                                    __tlist.Add(new Peltevex.Http.Prize.SCDailyEffect(__reader));
                                }
                                daily_effects = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                case "is_download": is_download = __reader.GetToken().Bool; break;
                case "is_ofr": is_ofr = __reader.GetToken().Bool; break;
                case "is_new_ofr": is_new_ofr = __reader.GetToken().Bool; break;
                case "apps_flyer_event_list":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<string> __tlist = new List<string>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }

                                    // Strings are read with String, and, as with party, no Null
                                    // check is made on elements.
                                    __tlist.Add(__token.String);
                                }
                                apps_flyer_event_list = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                // Any key not matched above goes to the base Response handler.
                default: base.__parseResponse(__key, __reader); break;
            }
        }

        private static Dictionary<string, int> crz = null;
    }

    /**
     * <summary>home banner</summary>
     */
    public class SCBanner {

        /**
         * <summary>image file URL</summary>
         */
        public string img;

        /**
         * <summary>transition destination</summary>
         */
        public Peltevex.Http.Game.SCTransition trns;

        /**
         * <summary> default constructor</summary>
        */
        public SCBanner() {
        }

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public SCBanner(TALVORA.Common.Json.Reader __reader) {
            // A null reader leaves img and trns null.
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // __parseResponse consumes each value, so the next token read here is the next key
                // or this banner's ObjectEnd.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            switch (__key) {
                case "img": img = __reader.GetToken().String; break;
                // trns is given the reader positioned at its value's first token.
                case "trns": trns = new Peltevex.Http.Game.SCTransition(__reader); break;
                // Skipping unknown values keeps the reader on the next key; without it, the value
                // would be read as if it were a key.
                default: __reader.SkipValue(); break;
            }
        }
    }

    /**
     * <summary>rank reward struct</summary>
     */
    public class SCPvpRank {

        /**
         * <summary>rank</summary>
         */
        public int rank;

        /**
         * <summary>reward</summary>
         */
        public Peltevex.Http.Prize.SCPrizeEx[] rewards;

        /**
         * <summary>message</summary>
         */
        public string msg;

        /**
         * <summary> default constructor</summary>
        */
        public SCPvpRank() {
        }

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public SCPvpRank(TALVORA.Common.Json.Reader __reader) {
            // A null reader leaves rank 0 and both rewards and msg null.
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // Because each value is consumed in full, the loop ends at this struct's own
                // ObjectEnd and not at a nested one.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            TALVORA.Common.Json.Token __token;
            switch (__key) {
                case "rank": rank = __reader.GetToken().Int; break;
                case "rewards":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            // rewards is filled only when the value opens with ArrayBegin; for
                            // [{...}, {...}] it gets two SCPrizeEx entries, each parsed from its
                            // own keys.
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.Prize.SCPrizeEx> __tlist = new List<Peltevex.Http.Prize.SCPrizeEx>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    // A null reward is stored as a null entry, so the array length
                                    // matches the reply.
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    __tlist.Add(new Peltevex.Http.Prize.SCPrizeEx(__reader));
                                }
                                rewards = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                case "msg": msg = __reader.GetToken().String; break;
                // Unknown keys are skipped here rather than sent to a base handler, since
                // SCPvpRank has no base parser.
                default: __reader.SkipValue(); break;
            }
        }
    }

    /**
     * <summary>tier reward struct</summary>
     */
    public class SCPvpTier : Peltevex.Http.Pvp.SCReward {

        /**
         * <summary>message</summary>
         */
        public string msg;

        /**
         * <summary>ranking point</summary>
         */
        public int ranking_point;

        /**
         * <summary> default constructor</summary>
        */
        public SCPvpTier() {
        }

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public SCPvpTier(TALVORA.Common.Json.Reader __reader) {
            // A null reader returns before any key is read, so inherited fields keep whatever the
            // parameterless base constructor gave them.
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                // __parseResponse is virtual, so this call reaches the override below.
                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            switch (__key) {
                case "msg": msg = __reader.GetToken().String; break;
                case "ranking_point": ranking_point = __reader.GetToken().Int; break;
                // Keys other than msg and ranking_point go to the Pvp reward base handler, so the
                // base type's fields are filled by this same loop.
                default: base.__parseResponse(__key, __reader); break;
            }
        }
    }

    /**
     * <summary>main menu emblem struct</summary>
     */
    public class SCShortCut {

        /**
         * <summary>is order</summary>
         */
        public bool is_order;

        /**
         * <summary>is_order's badge ON/OFF</summary>
         */
        public bool is_order_badge;

        /**
         * <summary>is daily</summary>
         */
        public bool is_daily;

        /**
         * <summary>is_daily's badge ON/OFF</summary>
         */
        public bool is_daily_badge;

        /**
         * <summary>event badge arrangement</summary>
         */
        public Peltevex.Http.EventMission.SCBadge[] event_badges;

        /**
         * <summary> default constructor</summary>
        */
        public SCShortCut() {
        }

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public SCShortCut(TALVORA.Common.Json.Reader __reader) {
            // A null reader leaves every flag false and event_badges null.
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            TALVORA.Common.Json.Token __token;
            switch (__key) {
                case "is_order": is_order = __reader.GetToken().Bool; break;
                case "is_order_badge": is_order_badge = __reader.GetToken().Bool; break;
                case "is_daily": is_daily = __reader.GetToken().Bool; break;
                case "is_daily_badge": is_daily_badge = __reader.GetToken().Bool; break;
                case "event_badges":
                    __token = __reader.GetToken();
                    if (__token.type != TALVORA.Common.Json.Token.Type.ArrayEnd) {
                        if (__token.type != TALVORA.Common.Json.Token.Type.None) {
                            // event_badges is set only when its value opens with ArrayBegin; []
                            // gives an empty array, and any other value leaves it null.
                            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
                                List<Peltevex.Http.EventMission.SCBadge> __tlist = new List<Peltevex.Http.EventMission.SCBadge>();
                                while (true) {
                                    __token = __reader.GetToken();
                                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                                        break;
                                    }
                                    if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                                        __tlist.Add(null);
                                        continue;
                                    }

                                    // Each badge reads from the reader past its opening token and
                                    // stops at its own ObjectEnd.
                                    __tlist.Add(new Peltevex.Http.EventMission.SCBadge(__reader));
                                }
                                event_badges = __tlist.ToArray();
                            }
                        }
                    }
                    break;

                // Unknown shortcut keys are skipped, so keys that the reply adds here do not break
                // the loop.
                default: __reader.SkipValue(); break;
            }
        }
    }
}
