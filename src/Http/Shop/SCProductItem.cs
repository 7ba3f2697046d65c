/*
 * Builds one shop product entry from a JSON token stream, adding purchase-limit, reset, timestamp
 * and display fields to those SCPack already holds. The Reader constructor pulls tokens up to the
 * object's closing ObjectEnd and hands each key to the overridden __parseResponse. That method
 * reads the value into the matching field and passes any other key to the SCPack parser. The
 * parameterless constructor, or a null reader, leaves every field at its default.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Shop
{
    /// <summary>
    /// Besides the shop's product_items, both society exchange responses parse their exchange_list
    /// into this type, so a field added here appears in all three lists.
    /// </summary>
    public class SCProductItem : Item.SCPack
    {
        /// <summary>
        /// 商品一覧タイプ(list_type)のショップのタブ. Static.ListTypeの外部・払い戻しとは重ならない番号.
        /// </summary>
        public enum Type
        {
            Gem = 1,    // パック
            Item = 2,   // アイテム
            Wide = 3,   // ファーム
        }

        /// <summary>
        /// 商品一覧タイプ
        /// </summary>
        public int list_type;

        /// <summary>
        /// 特売フラグ
        /// </summary>
        public bool is_offer;

        /// <summary>
        /// 商品タグタイプ
        /// </summary>
        public int tag_type;

        /// <summary>
        /// 購入制限フラグ true:購入制限あり
        /// </summary>
        public bool is_buy_limit;

        /// <summary>
        /// 購入カウント
        /// </summary>
        public int now_buy_num;

        /// <summary>
        /// 購入制限数
        /// </summary>
        public int limit_buy_num;

        /// <summary>
        /// リセットタイプ
        /// </summary>
        public int reset_type;

        /// <summary>
        /// リセット日
        /// </summary>
        public int reset_day;

        /// <summary>
        /// 制限開始日時(ミリ秒)
        /// </summary>
        public long restriction_ts;

        /// <summary>
        /// 作成日時(ミリ秒)
        /// </summary>
        public long create_ts;

        /// <summary>
        /// new true:商品箱にNEWを表示
        /// </summary>
        public bool is_new;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SCProductItem()
        {
        }

        /// <summary>
        /// Consumes one JSON object from a reader shared with the caller; on return the reader sits
        /// just past this object's ObjectEnd, so the caller can go on reading its own keys.
        /// </summary>
        public SCProductItem(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            // Each pass expects a key, and __parseResponse must consume exactly that key's value,
            // or the next pass would read a value as a key.
            for (;;)
            {
                Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    // A leading ObjectBegin is skipped, so the constructor works whether or not
                    // the caller already consumed the object's opening token.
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
        /// Each known scalar key takes exactly one token, converted with Int, Bool or Long.
        /// list_type is kept as a raw int and is never converted to the Type enum here.
        /// </summary>
        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "list_type":
                {
                    this.list_type = __reader.GetToken().Int;
                    break;
                }
                case "is_offer":
                {
                    this.is_offer = __reader.GetToken().Bool;
                    break;
                }
                case "tag_type":
                {
                    this.tag_type = __reader.GetToken().Int;
                    break;
                }
                case "is_buy_limit":
                {
                    this.is_buy_limit = __reader.GetToken().Bool;
                    break;
                }
                case "now_buy_num":
                {
                    this.now_buy_num = __reader.GetToken().Int;
                    break;
                }
                case "limit_buy_num":
                {
                    this.limit_buy_num = __reader.GetToken().Int;
                    break;
                }
                case "reset_type":
                {
                    this.reset_type = __reader.GetToken().Int;
                    break;
                }
                case "reset_day":
                {
                    this.reset_day = __reader.GetToken().Int;
                    break;
                }
                case "restriction_ts":
                {
                    // Millisecond timestamps are read with Long because values in the trillions
                    // exceed int's maximum of 2,147,483,647.
                    this.restriction_ts = __reader.GetToken().Long;
                    break;
                }
                case "create_ts":
                {
                    this.create_ts = __reader.GetToken().Long;
                    break;
                }
                case "is_new":
                {
                    this.is_new = __reader.GetToken().Bool;
                    break;
                }
                // Keys owned by SCPack, and any key no class recognises, are left to the base
                // parser, which then must consume their value.
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
