/*
 * Decodes the reply to an exchange: the refreshed exchange list, made of SCProductItem entries,
 * and the current fame value. The constructor walks one JSON object, and __parseResponse fills
 * exchange_list and fame. Any other key goes to the base Response parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SocietyExchangeExecResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// 交換リスト
        /// </summary>
        public Peltevex.Http.Shop.SCProductItem[] exchange_list;

        /// <summary>
        /// 名声度
        /// </summary>
        public int fame;

        /// <summary>
        /// A null reader leaves exchange_list null and fame 0.
        /// </summary>
        public SocietyExchangeExecResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            for (;;)
            {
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

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                // The first token decides the outcome. ArrayBegin collects elements, [] gives an
                // empty array, and ArrayEnd, KEYEND or any other first token leaves exchange_list
                // null.
                case "exchange_list":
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
                        List<Peltevex.Http.Shop.SCProductItem> __l = new List<Peltevex.Http.Shop.SCProductItem>();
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
                            // Null elements are kept as null entries, so the array matches the
                            // server's list one for one.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // Each element reuses the shop product parser, falling back to SCPack
                            // for keys it does not own.
                            __l.Add(new Peltevex.Http.Shop.SCProductItem(__reader));
                        }
                        this.exchange_list = __l.ToArray();
                    }
                    break;
                }
                // fame is read from a single token with Int; a reply without the key leaves it 0.
                case "fame":
                {
                    this.fame = __reader.GetToken().Int;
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
