/*
 * Holds one society rank-up step as sent by the server: a short name, the fame it requires and a
 * prize list, on top of the fields SCDataImage parses. The Reader constructor walks one JSON
 * object, and the overridden __parseResponse reads these three keys. It passes all others to
 * SCDataImage's parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SCSocietyRankup : SCDataImage
    {
        /// <summary>
        /// 称号名
        /// </summary>
        public string short_name;

        /// <summary>
        /// 昇格に必要な名声度
        /// </summary>
        public int need_fame;

        /// <summary>
        /// 昇格時の報酬
        /// </summary>
        public Peltevex.Http.Prize.SCPrize[] prizes;

        public SCSocietyRankup()
        {
        }

        /// <summary>
        /// A null reader leaves short_name and prizes null and need_fame 0.
        /// </summary>
        public SCSocietyRankup(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            for (;;)
            {
                // Tokens are read until ObjectEnd; a leading ObjectBegin is skipped, and each
                // other token is treated as a key.
                Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (__t.type == Token.Type.ObjectEnd)
                {
                    break;
                }

                this.__parseResponse(__t.GetString(), __reader);
            }
        }

        /// <summary>
        /// Each key must have its value fully consumed here or in the base parser, or the
        /// constructor loop would read a value as the next key.
        /// </summary>
        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "short_name":
                {
                    this.short_name = __reader.GetToken().String;
                    break;
                }
                case "need_fame":
                {
                    this.need_fame = __reader.GetToken().Int;
                    break;
                }
                // Only a value that starts with ArrayBegin produces an array; [] gives an empty
                // one. A leading ArrayEnd, KEYEND or any other token leaves prizes null.
                case "prizes":
                {
                    Token __t = __reader.GetToken();
                    if (__t.type == Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    if (__t.type == Token.Type.KEYEND)
                    {
                        break;
                    }
                    if (__t.type == Token.Type.ArrayBegin)
                    {
                        List<Peltevex.Http.Prize.SCPrize> __l = new List<Peltevex.Http.Prize.SCPrize>();
                        for (;;)
                        {
                            __t = __reader.GetToken();
                            if (__t.type == Token.Type.ArrayEnd)
                            {
                                break;
                            }
                            if (__t.type == Token.Type.KEYEND)
                            {
                                break;
                            }
                            // Null elements stay in the array as null entries, keeping the
                            // server's order and count.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // These are SCPrize objects, unlike the SCPrizeText entries used by
                            // SCSocietyMission.
                            __l.Add(new Peltevex.Http.Prize.SCPrize(__reader));
                        }
                        this.prizes = __l.ToArray();
                    }
                    break;
                }
                default:
                {
                    // Keys not listed above, including those SCDataImage owns, are resolved by the
                    // base class.
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
