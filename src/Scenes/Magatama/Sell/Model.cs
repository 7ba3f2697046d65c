/*
 * Holds the magatama to sell, their summed price, the bonus rate and the optional counts, filled
 * in by Scene.ReceiveArgument.
 */
using System.Collections.Generic;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Sell
{
	public class Model
	{
		public SCMagatama[] maga;
		public int price;
		public int sell_bonus_rate;
        public SortedDictionary<int, int> rarityDict ;
	}
}
