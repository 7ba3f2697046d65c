/*
 * Decodes the shop listing reply: a recommend_id, banner and product arrays, a user block, a
 * tutorial block, two offer-gacha blocks and two offer flags. The constructor loops over the
 * object's keys, and __parseResponse reads each value. Array keys collect a List and store it as
 * an array, nested objects are parsed by their own Reader constructors from the same stream, and
 * unknown keys go to the base Response parser. A key missing from the reply leaves its field at
 * null, 0 or false.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Shop
{
    public class ShopResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ソートID
        /// </summary>
        public int recommend_id;

        /// <summary>
        /// バナーリスト
        /// </summary>
        public SCBanner[] banners;

        /// <summary>
        /// 商品リスト
        /// </summary>
        public SCProductItem[] product_items;

        /// <summary>
        /// ユーザー
        /// </summary>
        public Peltevex.Http.User.SCUser usr;

        /// <summary>
        /// inGameチュートリアル
        /// </summary>
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// 特売ガチャ
        /// </summary>
        public Peltevex.Http.Offer.SCOfferGacha ofr_gch;

        /// <summary>
        /// 2個目の特売ガチャ
        /// </summary>
        public Peltevex.Http.Offer.SCOfferGachaNext next_ofr_gch;

        /// <summary>
        /// 特売フラグ
        /// </summary>
        public bool is_ofr;

        /// <summary>
        /// NEWフラグ true:新規商品
        /// </summary>
        public bool is_new_ofr;

        /// <summary>
        /// A null reader leaves every field at its default; otherwise one object is read up to its
        /// ObjectEnd.
        /// </summary>
        public ShopResponse(Reader __reader)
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
                case "recommend_id":
                {
                    this.recommend_id = __reader.GetToken().Int;
                    break;
                }
                // The first token decides the shape of the value. A leading ArrayEnd or KEYEND
                // leaves banners null, ArrayBegin starts collecting elements, and any other token
                // also leaves banners null with only that one token consumed.
                case "banners":
                {
                    Token __t = __reader.GetToken();
                    if (__t.type == Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    // KEYEND ends the value without any array being built.
                    if (__t.type == Token.Type.KEYEND)
                    {
                        break;
                    }
                    if (__t.type == Token.Type.ArrayBegin)
                    {
                        List<SCBanner> __l = new List<SCBanner>();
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
                            // A JSON null element keeps its slot as a null entry, so indexes match
                            // the server's array; for example [b1, null, b2] gives a three-element
                            // array with null at index 1.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // The token just read, the element's start, is not passed on; SCBanner
                            // goes on reading from the reader and stops after the element's
                            // ObjectEnd.
                            __l.Add(new SCBanner(__reader));
                        }
                        // Assigned even when the loop ended on KEYEND, holding the elements read
                        // so far; an empty [] gives a zero-length array, not null.
                        this.banners = __l.ToArray();
                    }
                    break;
                }
                // Follows the same rules as banners: null elements are kept, [] gives an empty
                // array, and a value that does not start with ArrayBegin leaves product_items
                // null.
                case "product_items":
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
                        List<SCProductItem> __l = new List<SCProductItem>();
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
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // Each SCProductItem hands keys it does not own to SCPack, so
                            // base-pack fields are filled in as well.
                            __l.Add(new SCProductItem(__reader));
                        }
                        this.product_items = __l.ToArray();
                    }
                    break;
                }
                // Nested blocks are built only when their key appears, so a reply without usr, igt
                // or the offer keys leaves those fields null.
                case "usr":
                {
                    this.usr = new Peltevex.Http.User.SCUser(__reader);
                    break;
                }
                case "igt":
                {
                    this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    break;
                }
                case "ofr_gch":
                {
                    this.ofr_gch = new Peltevex.Http.Offer.SCOfferGacha(__reader);
                    break;
                }
                case "next_ofr_gch":
                {
                    this.next_ofr_gch = new Peltevex.Http.Offer.SCOfferGachaNext(__reader);
                    break;
                }
                // The two offer flags each take a single token, read with Bool.
                case "is_ofr":
                {
                    this.is_ofr = __reader.GetToken().Bool;
                    break;
                }
                case "is_new_ofr":
                {
                    this.is_new_ofr = __reader.GetToken().Bool;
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
