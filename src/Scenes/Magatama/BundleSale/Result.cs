/*
 * Outcome of a bundle sale: success flag, sold items and their price.
 */
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.BundleSale
{
	public class Result
	{
		// 売却処理が成功したかどうか
		public bool sold = false;

		// 売却された魔石
		public SCMagatama[] mgtms;

		// 売却価格
		public int price;
	}
}
