/*
 * Parses the BattleAssistSelect reply into two ints, yell_fame and assist_fame, and an array of
 * SCAssistPrize; other keys go to the base class. The constructor reads keys until ObjectEnd, and
 * each case consumes only the value after its key, so the next token read is again a key.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle
{
    public class BattleAssistSelectResponse : TALVORA.Http.Response
    {
        public int yell_fame;

        public int assist_fame;

        public SCAssistPrize[] assist_prizes;

        /// <summary>
        /// A null reader returns an instance with both fame values 0 and assist_prizes null.
        /// </summary>
        public BattleAssistSelectResponse(Reader __reader)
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
                case "yell_fame":
                    {
                        yell_fame = __reader.GetToken().Int;
                        break;
                    }
                case "assist_fame":
                    {
                        assist_fame = __reader.GetToken().Int;
                        break;
                    }
                case "assist_prizes":
                    {
                        // Only an ArrayBegin token fills assist_prizes. ArrayEnd, Error or a JSON
                        // null leaves it null.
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
                            List<SCAssistPrize> __tmp_list_assist_prizes = new List<SCAssistPrize>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                // Error ends the list early, but the prizes read so far are still
                                // stored.
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // A null element is stored as null, so [{...}, null, {...}] gives
                                // three entries with the middle one null.
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_assist_prizes.Add(null);
                                    continue;
                                }
                                __tmp_list_assist_prizes.Add(new SCAssistPrize(__reader));
                            }
                            // [] gives a zero-length array; a missing key leaves the field null.
                            assist_prizes = __tmp_list_assist_prizes.ToArray();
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
