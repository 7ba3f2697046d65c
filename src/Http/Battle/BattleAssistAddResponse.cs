/*
 * Parses the BattleAssistAdd reply, whose only field of its own is assist_queue, a list of
 * SCAssist objects; every other key goes to the base class. The constructor loops from the
 * object's opening token to its closing token and passes each key to __parseResponse, which reads
 * just the value after it.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle
{
    public class BattleAssistAddResponse : TALVORA.Http.Response
    {
        public SCAssist[] assist_queue;

        public BattleAssistAddResponse(Reader __reader)
        {
            // A null reader leaves assist_queue null.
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
                case "assist_queue":
                    {
                        // A JSON null or any other non-array value leaves assist_queue null, while
                        // [] yields an empty array.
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
                            List<SCAssist> __tmp_list_assist_queue = new List<SCAssist>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                // Error stops reading but keeps the SCAssist entries already
                                // gathered.
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // Null elements stay as null entries, so positions match the JSON
                                // array: [null, {...}] gives length 2 with index 0 null.
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_assist_queue.Add(null);
                                    continue;
                                }
                                // SCAssist continues from the reader just after the element's
                                // first token.
                                __tmp_list_assist_queue.Add(new SCAssist(__reader));
                            }
                            assist_queue = __tmp_list_assist_queue.ToArray();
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
