/*
 * Parses the BattleAssistSend reply into an int fame and an SCItem array named prizes, and defers
 * other keys to the base class. Keys are read until the object's closing token, and each case
 * reads just its own value so the next token is again a key.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Item;

namespace Peltevex.Http.Battle
{
    public class BattleAssistSendResponse : TALVORA.Http.Response
    {
        public int fame;

        public SCItem[] prizes;

        public BattleAssistSendResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            while (true)
            {
                Token token = __reader.GetToken();
                if (token.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (token.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "fame":
                    {
                        fame = __reader.GetToken().Int;
                        break;
                    }
                case "prizes":
                    {
                        // A JSON null matches none of these checks and leaves prizes null, as do
                        // ArrayEnd and Error.
                        Token token = __reader.GetToken();
                        if (token.type == Token.Type.ArrayEnd)
                        {
                            break;
                        }
                        if (token.type == Token.Type.Error)
                        {
                            break;
                        }
                        if (token.type == Token.Type.ArrayBegin)
                        {
                            List<SCItem> __tmp_list_prizes = new List<SCItem>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                // Error stops the loop, and the items gathered before it are still
                                // stored.
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // Null entries keep their position, so [null] gives a one-element
                                // array holding null.
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_prizes.Add(null);
                                    continue;
                                }
                                __tmp_list_prizes.Add(new SCItem(__reader));
                            }
                            // [] gives a zero-length array; a missing key leaves prizes null.
                            prizes = __tmp_list_prizes.ToArray();
                        }
                        break;
                    }
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
