/*
 * Holds the product to buy and whether the screen was opened from the trade flow.
 */
using UnityEngine;

namespace Peltevex.Scenes.Shop.PackBuy
{
    public class Model
    {
        #region フィールド
        public Http.Shop.SCProductItem item;		// 商品
		public bool is_trade;						// 取引きシーンからの流れならtrue
        #endregion
        #region プロパティ
        #endregion
        #region 関数
        public Model()
        {

        }
        #endregion
    }
}
