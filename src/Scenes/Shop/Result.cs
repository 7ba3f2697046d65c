/*
 * Empty result returned to the previous scene when the shop is left.
 */
using UnityEngine;

namespace Peltevex.Scenes.Shop
{
    public class Result
	{
		#region フィールド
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
