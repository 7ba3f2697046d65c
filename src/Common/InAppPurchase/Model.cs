/*
 * Holds the product cache that Control refreshes from the purchase manager; both lookups scan it
 * in order.
 */
using UnityEngine;

namespace Peltevex.Common.InAppPurchase {
	/// <summary>
	/// アプリ内課金モデルクラス
	/// </summary>
	public class Model {
		/// <summary>
		/// 商品一覧
		/// </summary>
		public static System.Collections.Generic.List<TALVORA.InAppPurchase.Manager.ProductInfo> productList = new System.Collections.Generic.List<TALVORA.InAppPurchase.Manager.ProductInfo>();
		
		/// <summary>
		/// 商品を取得
		/// </summary>
		/// <param name="productId">取得したい商品ID</param>
		/// <returns>商品情報</returns>
		public static TALVORA.InAppPurchase.Manager.ProductInfo GetProduct(string productId) {
			// Returns the first entry whose product_id equals productId, or null when none matches
			// or the list is still empty.
			return productList.Find((TALVORA.InAppPurchase.Manager.ProductInfo t) =>
			{
				return t.product_id == productId;
			});
		}
		
		/// <summary>
		/// CP商品一覧を取得
		/// </summary>
		/// <returns>商品リスト</returns>
		public static System.Collections.Generic.List<TALVORA.InAppPurchase.Manager.ProductInfo> GetCpProductList() {
			// Returns a new list of entries whose product_type_id is 0, empty when none match.
			return productList.FindAll((TALVORA.InAppPurchase.Manager.ProductInfo t) => {
				return t.product_type_id == 0;
			});
		}
	}
}
