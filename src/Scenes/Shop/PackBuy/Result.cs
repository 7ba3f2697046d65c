/*
 * Returns to the shop whether a pack was bought; Control sets isBuy.
 */
using UnityEngine;

namespace Peltevex.Scenes.Shop.PackBuy
{
    public class Result
	{
        #region フィールド
        public bool isBuy;
		#endregion
		#region プロパティ
        #endregion
		#region 関数
		public Result()
		{
            
		}
		#endregion
	}
}
