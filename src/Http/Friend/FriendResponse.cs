/*
 * Parses the friend-screen reply. It fills three SCFriend arrays (friend_list, requested_list,
 * requesting_list), the string my_fid and an SCInGameTutorial. The constructor skips opening
 * braces, stops at the first closing one, and passes each key to __parseResponse. That method
 * matches the five keys and forwards the rest to the base Response. Each array case reads the same
 * way, and fields whose keys are missing stay null.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Guild;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.Friend
{
    public class FriendResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// These three arrays are filled independently, and each stays null unless its key holds a
        /// JSON array.
        /// </summary>
        public SCFriend[] friend_list;
        public SCFriend[] requested_list;
        public SCFriend[] requesting_list;
        public string     my_fid;
        public SCInGameTutorial igt;

        /// <summary>
        /// A null reader returns before the loop, so every field keeps its default.
        /// </summary>
        public FriendResponse(Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                Token token = __reader.GetToken();
                if(token.type == Token.Type.ObjectBegin) continue;
                if(token.type == Token.Type.ObjectEnd) break;
                // If a key appears twice, the later value replaces the earlier one, because each
                // case simply reassigns its field.
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
            case "friend_list":
                {
                    // The value's first token is checked. Only ArrayBegin continues. A JSON null
                    // leaves friend_list null, and no further tokens are consumed for this key.
                    Token token = __reader.GetToken();
                    if(token.type != Token.Type.ArrayEnd)
                    if(token.type != Token.Type.Invalid)
                    if(token.type == Token.Type.ArrayBegin)
                    {
                        List<SCFriend> result = new List<SCFriend>();
                        while(true)
                        {
                            token = __reader.GetToken();
                            // ArrayEnd ends the list normally. Invalid also ends it, keeping
                            // whatever elements were read.
                            if(token.type == Token.Type.ArrayEnd) break;
                            if(token.type == Token.Type.Invalid) break;
                            if(token.type == Token.Type.Null)
                            {
                                // A null slot is kept as a null entry, so indexes match the JSON.
                                // For example, [null, {...}] gives length 2 with entry 0 null.
                                result.Add(null);
                                continue;
                            }
                            // The element's opening brace was consumed by the read above, so
                            // SCFriend starts at the element's first key. Its loop would also skip
                            // that brace if it were still there.
                            result.Add(new SCFriend(__reader));
                        }
                        friend_list = result.ToArray();
                    }
                    break;
                }
            case "requested_list":
                {
                    // Same steps as friend_list. Only a JSON array sets requested_list.
                    Token token = __reader.GetToken();
                    if(token.type != Token.Type.ArrayEnd)
                    if(token.type != Token.Type.Invalid)
                    if(token.type == Token.Type.ArrayBegin)
                    {
                        List<SCFriend> result = new List<SCFriend>();
                        while(true)
                        {
                            token = __reader.GetToken();
                            if(token.type == Token.Type.ArrayEnd) break;
                            if(token.type == Token.Type.Invalid) break;
                            if(token.type == Token.Type.Null)
                            {
                                result.Add(null);
                                continue;
                            }
                            result.Add(new SCFriend(__reader));
                        }
                        requested_list = result.ToArray();
                    }
                    break;
                }
            case "requesting_list":
                {
                    // Same steps again for requesting_list. A non-array value leaves the field
                    // null.
                    Token token = __reader.GetToken();
                    if(token.type != Token.Type.ArrayEnd)
                    if(token.type != Token.Type.Invalid)
                    if(token.type == Token.Type.ArrayBegin)
                    {
                        List<SCFriend> result = new List<SCFriend>();
                        while(true)
                        {
                            token = __reader.GetToken();
                            if(token.type == Token.Type.ArrayEnd) break;
                            if(token.type == Token.Type.Invalid) break;
                            if(token.type == Token.Type.Null)
                            {
                                result.Add(null);
                                continue;
                            }
                            result.Add(new SCFriend(__reader));
                        }
                        requesting_list = result.ToArray();
                    }
                    break;
                }
            case "my_fid":
                {
                    // Read through the token's String accessor. A JSON number here would depend on
                    // how that accessor handles it.
                    my_fid = __reader.GetToken().String;
                    break;
                }
            case "igt":
                {
                    // SCInGameTutorial consumes its own object from the shared reader, leaving the
                    // reader at the next key.
                    igt = new SCInGameTutorial(__reader);
                    break;
                }
            default:
                {
                    // Any key not matched above, including one the base class may not know, is
                    // left to Response.__parseResponse.
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }

}
