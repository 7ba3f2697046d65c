/*
 * Parses a search reply into search_list, an array of SCFriend. The constructor skips opening
 * braces, ends at the first closing brace, and dispatches every key. "search_list" is read here,
 * and any other key goes to the base Response. If the key is missing or its value is not an array,
 * search_list stays null.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Guild;

namespace Peltevex.Http.Friend
{
    public class FriendSearchResponse : TALVORA.Http.Response
    {
        public SCFriend[] search_list;

        public FriendSearchResponse(Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                Token token = __reader.GetToken();
                if(token.type == Token.Type.ObjectBegin) continue;
                if(token.type == Token.Type.ObjectEnd) break;
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
            case "search_list":
                {
                    // Only an opening bracket leads to a list. For example, "search_list": null
                    // leaves the field null after reading just that one token.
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
                            // Invalid stops the loop as well as ArrayEnd, and the partial list is
                            // still assigned below.
                            if(token.type == Token.Type.Invalid) break;
                            if(token.type == Token.Type.Null)
                            {
                                // Null elements stay as null entries, so [null] gives a
                                // one-element array holding null.
                                result.Add(null);
                                continue;
                            }
                            // The element's opening brace is already consumed, so SCFriend begins
                            // at its first key.
                            result.Add(new SCFriend(__reader));
                        }
                        search_list = result.ToArray();
                    }
                    break;
                }
            default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
