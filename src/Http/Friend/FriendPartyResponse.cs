/*
 * Parses a party reply into a summoner and an array of devils. The constructor loop skips opening
 * braces, stops at the first closing brace, and dispatches each key. The "summoner" and "devils"
 * keys fill the two fields, and every other key goes to the base Response. Either field stays null
 * if its key is absent.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Guild;
using Peltevex.Http.Summoner;

namespace Peltevex.Http.Friend
{
    public class FriendPartyResponse : TALVORA.Http.Response
    {
        public SCSummoner summoner;
        public SCDevil[] devils;

        public FriendPartyResponse(Reader __reader)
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
            case "summoner":
                {
                    // SCSummoner reads its own value from the same reader, so after this the
                    // reader sits on the next key of the reply.
                    summoner = new SCSummoner(__reader);
                    break;
                }
            case "devils":
                {
                    // The first token of the value decides everything. Only an opening bracket
                    // builds the array. A null or any other token leaves devils null and reads
                    // nothing more for this key.
                    Token token = __reader.GetToken();
                    if(token.type != Token.Type.ArrayEnd)
                    if(token.type != Token.Type.Invalid)
                    if(token.type == Token.Type.ArrayBegin)
                    {
                        List<SCDevil> result = new List<SCDevil>();
                        while(true)
                        {
                            token = __reader.GetToken();
                            if(token.type == Token.Type.ArrayEnd) break;
                            if(token.type == Token.Type.Invalid) break;
                            // A JSON null element becomes a null entry, so the array keeps the
                            // JSON length. For example, [{...}, null] gives 2 entries, the second
                            // one null.
                            if(token.type == Token.Type.Null)
                            {
                                result.Add(null);
                                continue;
                            }
                            // The element's opening brace was already read above, so SCDevil
                            // starts from the element's first key.
                            result.Add(new SCDevil(__reader));
                        }
                        // Set even when the loop stopped on an Invalid token, so a cut-off array
                        // yields just the elements read so far.
                        devils = result.ToArray();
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
