/*
 * Holds the sale price table read from a JSON token stream. The reader constructor walks one
 * object and hands each key to __parseResponse, which fills the field for that key. For price_tbl
 * it builds one SCDevilSalePrice per array element from the same shared reader. Each element
 * constructor consumes tokens up to its own closing brace, so parsing resumes at the next element
 * or key.
 */
using System;
using TALVORA.Common.Json;
using System.Collections.Generic;

namespace Peltevex.Http.DevilSale
{
    public class SCDevilSaleData
    {
        /// <summary>
        /// グレードごとの値段表
        /// </summary>
        public SCDevilSalePrice[] price_tbl;
        /// <summary>
        /// 値段の倍率
        /// </summary>
        public int prem_rate_money;
        /// <summary>
        /// チケット枚数の倍率
        /// </summary>
        public int prem_rate_ticket;

        public SCDevilSaleData()
        {
        }

        public SCDevilSaleData( Reader __reader )
        {
            // With a null reader every field keeps its default: price_tbl null and both rates 0.
            if ( __reader == null )
                return;
            while ( true ) {
                Token __objread = __reader.GetToken();
                // An opening brace is skipped and a closing brace ends the object. Any other token
                // is taken as a key, and __parseResponse must consume exactly that key's value.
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
            case "price_tbl":
                Token __priceTbl_strt = __reader.GetToken();
                // If the value is not an array, only its first token is consumed and price_tbl
                // keeps its previous value, which is null for a new object.
                if ( __priceTbl_strt.type == Token.Type.ArrayEnd || __priceTbl_strt.type == Token.Type.EOF ) { 
				    break;
                } 
                else if ( __priceTbl_strt.type == Token.Type.ArrayBegin ) {
                    List<SCDevilSalePrice> __priceTbl_ary = new List<SCDevilSalePrice>();
                    while ( true ) {
                        __priceTbl_strt = __reader.GetToken();
                        if ( __priceTbl_strt.type == Token.Type.ArrayEnd || __priceTbl_strt.type == Token.Type.EOF )
                            break;
                        // The element's first token has already been read here. For an object that
                        // token is its opening brace, which the SCDevilSalePrice constructor would
                        // skip anyway, so that constructor starts at the first key. A JSON null
                        // becomes a null entry in price_tbl.
                        if ( __priceTbl_strt.type == Token.Type.Null ) {
                            __priceTbl_ary.Add( null );
                        } 
                        else {
                            __priceTbl_ary.Add(new SCDevilSalePrice( __reader ));
                        }
                    }
                    this.price_tbl = __priceTbl_ary.ToArray();
                }
                break;
            case "prem_rate_money":
                this.prem_rate_money = __reader.GetToken().Int;
                break;
            case "prem_rate_ticket":
                this.prem_rate_ticket = __reader.GetToken().Int;
                break;
            default:
                // Values of unknown keys are skipped so that the constructor loop's next token is
                // the following key.
                __reader.SkipValue();
				break;
            }
        }
    }
}
