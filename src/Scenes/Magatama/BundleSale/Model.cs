using System.Collections.Generic;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.BundleSale
{
	/// <summary>
	/// State shared by the bundle sale scene and control.
	/// </summary>
	public class Model
	{
		public SCMagatama[] mgtms;
		public int price;
		public int sell_bonus_rate;
		// レアリティ毎の個数
		public SortedDictionary<int, int> rarityDict;
	}
}
