/*
 * Describes one row of the sale price table: an inclusive grade range with its money and ticket
 * cost. It is parsed key by key from the shared JSON reader, the same way SCDevilSaleData parses
 * its own object.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSale
{
    public class SCDevilSalePrice
    {
        /// <summary>
        /// 対象データ取得時のグレード：下限（この値を含む）
        /// </summary>
        public int grade_from;
        /// <summary>
        /// 対象データ取得時のグレード：上限（この値を含む）
        /// </summary>
        public int grade_to;
        /// <summary>
        /// 魔神契約に必要なゲーム通貨
        /// </summary>
        public int money_price;
        /// <summary>
        /// 魔神契約に必要な契約チケット枚数
        /// </summary>
        public int ticket_num;

        public SCDevilSalePrice()
        {
        }

        public SCDevilSalePrice( Reader __reader )
        {
            if ( __reader == null )
                return;
            // The loop skips an opening brace, so it works when called at the object's start and
            // also when the caller has already read the brace, as SCDevilSaleData's array loop
            // does.
            while ( true ) {
                Token __objread = __reader.GetToken();
                if ( __objread.type == Token.Type.ObjectBegin )
                    continue;
                else if ( __objread.type == Token.Type.ObjectEnd )
                    break;
                else
                    __parseResponse( __objread.GetString(), __reader );
            }
        }

        protected virtual void __parseResponse(string __key,Reader __reader)
        {
            switch ( __key ) {
            case "grade_from":
                this.grade_from = __reader.GetToken().Int;
                break;
            case "grade_to":
                this.grade_to = __reader.GetToken().Int;
                break;
            case "money_price":
                this.money_price = __reader.GetToken().Int;
                break;
            case "ticket_num":
                this.ticket_num = __reader.GetToken().Int;
                break;
            default:
                // Unknown keys have their value skipped, and any key missing from the JSON leaves
                // its field at 0.
                __reader.SkipValue();
				break;
            }
        }
    }
}
