/*
 * Parses the Awaken reply into a list of SCDevil in stock, an int devil_max, three arrays of
 * longs, a long helper, an SCItem list, a float awaken_bonus and an SCInGameTutorial. The
 * constructor walks keys until the closing ObjectEnd and hands each one to __parseResponse, which
 * reads the value after it. Keys that method does not name fall through to the base class. Every
 * array case follows one pattern: read a first token, and only on ArrayBegin gather elements until
 * ArrayEnd or Error, then store them with ToArray.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.Awaken
{
    public class AwakenResponse : TALVORA.Http.Response
    {
        public SCDevil[] stock;

        public int devil_max;

        public long[] parties;

        public long[] dungeon_parties;

        public long[] defence_parties;

        public long helper;

        public SCItem[] item;

        public float awaken_bonus;

        public SCInGameTutorial igt;

        /// <summary>
        /// With a null reader every field keeps its default: arrays and objects null, numbers 0.
        /// </summary>
        public AwakenResponse(Reader __reader)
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
                case "stock":
                    {
                        // The first token decides the shape of the value. ArrayEnd, Error, or any
                        // token that is not ArrayBegin (a JSON null, for example) leaves stock
                        // unchanged, which is null if the key appears only once.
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
                            // A list gathers the elements because their count is only known once
                            // ArrayEnd is reached.
                            List<SCDevil> __tmp_list_stock = new List<SCDevil>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                // Error stops the loop, but the elements gathered so far are still
                                // stored. For example, two devils followed by an Error token give
                                // a two-element stock.
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // A null element is kept as a null entry, so indexes match the
                                // JSON array: [{...}, null] yields length 2 with stock[1] null.
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_stock.Add(null);
                                    continue;
                                }
                                // The element's first token has already been read, so SCDevil
                                // receives a reader positioned just past it.
                                __tmp_list_stock.Add(new SCDevil(__reader));
                            }
                            // An empty JSON array [] gives a zero-length array, not null.
                            stock = __tmp_list_stock.ToArray();
                        }
                        break;
                    }
                case "devil_max":
                    {
                        devil_max = __reader.GetToken().Int;
                        break;
                    }
                case "parties":
                    {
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
                            List<long> __tmp_list_parties = new List<long>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // Unlike the object lists, elements here are not checked for Null;
                                // each token is read with Long.
                                __tmp_list_parties.Add(token.Long);
                            }
                            // [3, 7] gives parties = {3, 7}; [] gives an empty array.
                            parties = __tmp_list_parties.ToArray();
                        }
                        break;
                    }
                case "dungeon_parties":
                    {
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
                            List<long> __tmp_list_dungeon_parties = new List<long>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                __tmp_list_dungeon_parties.Add(token.Long);
                            }
                            // Parsed the same way as parties.
                            dungeon_parties = __tmp_list_dungeon_parties.ToArray();
                        }
                        break;
                    }
                case "defence_parties":
                    {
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
                            List<long> __tmp_list_defence_parties = new List<long>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                __tmp_list_defence_parties.Add(token.Long);
                            }
                            // Parsed the same way as parties.
                            defence_parties = __tmp_list_defence_parties.ToArray();
                        }
                        break;
                    }
                case "helper":
                    {
                        helper = __reader.GetToken().Long;
                        break;
                    }
                case "item":
                    {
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
                            List<SCItem> __tmp_list_item = new List<SCItem>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_item.Add(null);
                                    continue;
                                }
                                // Same element handling as stock: nulls are kept in place, and
                                // SCItem continues from the reader after the element's first
                                // token.
                                __tmp_list_item.Add(new SCItem(__reader));
                            }
                            // Elements read before an Error token are kept; [] gives a zero-length
                            // array.
                            item = __tmp_list_item.ToArray();
                        }
                        break;
                    }
                case "awaken_bonus":
                    {
                        awaken_bonus = __reader.GetToken().Float;
                        break;
                    }
                case "igt":
                    {
                        // The tutorial object is read from the same reader; if the key is absent,
                        // igt stays null.
                        igt = new SCInGameTutorial(__reader);
                        break;
                    }
                default:
                    // Keys not listed here go to the base class, which has to consume their value
                    // for the loop to stay in step.
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
