/*
 * Holds one friend entry as read from JSON, used by the friend-list and search replies. The reader
 * constructor loops over tokens: it skips ObjectBegin, stops at the first ObjectEnd, and hands
 * each key to __parseResponse. That method matches every public field by its exact key name and
 * reads the value with the accessor for the field's type. Unknown keys are skipped, so new server
 * fields do not derail the parse. Fields with no key in the JSON keep their defaults, such as 0,
 * false or null.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Guild;

namespace Peltevex.Http.Friend
{
    public class SCFriend
    {
        public int         user_id;
        public string      fid;
        public string      name;
        public int         summoner_id;
        public string      rank;
        public string      rank_name;
        public int         lv;
        public string      msg;
        public int         gender;
        public int         lnc_type;
        public bool        is_offer;
        public bool        is_friend;
        public SCDevilSimple      helper;
        public long        login_ts;
        public bool        is_new;
        public int         gd;
        public int         gd_max;
        public int         park;
        public int         park_max;
        public int         pvp;
        public SCGuildData guild;
        public bool        is_entry;
        public bool        is_entry_other;
        private static Dictionary<string, int> crs;

        /// <summary>
        /// Builds an empty entry with every field at its default and reads nothing.
        /// </summary>
        public SCFriend()
        {
        }

        public SCFriend(Reader __reader)
        {
            // A null reader gives the same empty entry as the parameterless constructor.
            if (__reader == null) return;
            while(true)
            {
                Token token = __reader.GetToken();
                if(token.type == Token.Type.ObjectBegin) continue;
                if(token.type == Token.Type.ObjectEnd) break;
                // The current token is taken as a key. If a key appears twice, the later value
                // wins, because each case overwrites its field.
                __parseResponse(token.GetString(), __reader);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can handle extra keys and pass the rest back here.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
            case "user_id":
                {
                    // Each scalar case reads exactly one token for its value, which keeps the
                    // reader aligned on the next key.
                    user_id = __reader.GetToken().Int;
                    break;
                }
            case "fid":
                {
                    fid = __reader.GetToken().String;
                    break;
                }
            case "name":
                {
                    name = __reader.GetToken().String;
                    break;
                }
            case "summoner_id":
                {
                    summoner_id = __reader.GetToken().Int;
                    break;
                }
            case "rank":
                {
                    rank = __reader.GetToken().String;
                    break;
                }
            case "rank_name":
                {
                    rank_name = __reader.GetToken().String;
                    break;
                }
            case "lv":
                {
                    lv = __reader.GetToken().Int;
                    break;
                }
            case "msg":
                {
                    msg = __reader.GetToken().String;
                    break;
                }
            case "gender":
                {
                    gender = __reader.GetToken().Int;
                    break;
                }
            case "lnc_type":
                {
                    lnc_type = __reader.GetToken().Int;
                    break;
                }
            case "is_offer":
                {
                    // Bool is read through the token's Bool accessor. What a non-boolean token
                    // yields there is up to Token.
                    is_offer = __reader.GetToken().Bool;
                    break;
                }
            case "is_friend":
                {
                    is_friend = __reader.GetToken().Bool;
                    break;
                }
            case "helper":
                {
                    // SCDevilSimple reads its whole object from the shared reader, so when it
                    // returns the next token is the following key.
                    helper = new SCDevilSimple(__reader);
                    break;
                }
            case "login_ts":
                {
                    // Read as Long rather than Int, so values above 2,147,483,647 fit.
                    login_ts = __reader.GetToken().Long;
                    break;
                }
            case "is_new":
                {
                    is_new = __reader.GetToken().Bool;
                    break;
                }
            case "gd":
                {
                    gd = __reader.GetToken().Int;
                    break;
                }
            case "gd_max":
                {
                    gd_max = __reader.GetToken().Int;
                    break;
                }
            case "park":
                {
                    park = __reader.GetToken().Int;
                    break;
                }
            case "park_max":
                {
                    park_max = __reader.GetToken().Int;
                    break;
                }
            case "pvp":
                {
                    pvp = __reader.GetToken().Int;
                    break;
                }
            case "guild":
                {
                    // SCGuildData consumes its nested object in the same way before the loop here
                    // continues.
                    guild = new SCGuildData(__reader);
                    break;
                }
            case "is_entry":
                {
                    is_entry = __reader.GetToken().Bool;
                    break;
                }
            case "is_entry_other":
                {
                    is_entry_other = __reader.GetToken().Bool;
                    break;
                }
            default:
                {
                    // Unknown keys have their whole value skipped, including nested objects or
                    // arrays, so the next token read is the following key. Without this, the
                    // value's first token would be mistaken for a key.
                    __reader.SkipValue();
                    break;
                }
            }
        }
    }
}
