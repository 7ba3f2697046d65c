/*
 * Wraps the buy dialog's two purchase requests: each one builds a request, sends it through
 * Game.Connect, and passes the typed response and result code to the callback, which may be null.
 */
using Peltevex.Game;
using Peltevex.Http.Shop;
using Peltevex.Http.Pvp;
using System;

namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog connect.
    /// BuyDialog領域に関係するコネクトを扱う
    /// </summary>
    public class Connect
    {
        public Connect()
        {
        }

    #region Connect.Shop

        /// <summary>ショップアイテム購入。</summary>
        public void RequestShopBuy(long id, int offer_flag, Action<ShopBuyResponse, int> callback)
        {
            // offer_flag is passed through unchanged; Control sends 1 for offer items and 0
            // otherwise.
            var request = ShopBuyRequest.Create(id, offer_flag);
            Game.Connect.Request(request, (res, res_code, error_msg) =>
            {
                // The cast yields null if the response is missing or of another type, and callers
                // check for that null.
                var response = res as ShopBuyResponse;
                if (callback != null)
                {
                    callback(response, res_code);
                }
            }); 
        }

        /// <summary>PVPコイン交換実行</summary>
        public void RequestPvpExchangeExec(long uniq, Action<PvpExchangeExecResponse, int> callback)
        {
            var request = PvpExchangeExecRequest.Create(uniq);
            Game.Connect.Request(request, (res, res_code, error_msg) =>
            {
                //htmlの交換所から来るので、飛ばす。specとしてはれっきとしたエラー
                if (Peltevex.Game.Pvp.Utility.IsTransToMap(res_code))
                {
                    // For result codes that IsTransToMap accepts, the callback is never called.
                    return;
                }

                var response = res as PvpExchangeExecResponse;
                if (callback != null)
                {
                    callback(response, res_code);
                }  
            });
        }
       
    #endregion
    } // Connect

} // Peltevex.Scenes.BuyDialog
