/*
 * Carries what the sell screen needs from its caller: the magatama to sell, the sell bonus rate in
 * percent, and optional counts that switch the view to a per-key breakdown.
 */
using System.Collections.Generic;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Sell
{
	public class Argument
	{
		public SCMagatama[] magatama;

		public int sell_bonus_rate;

        public SortedDictionary<int, int> rarityDict = null;

		public Argument(SCMagatama[] magatama, int sell_bonus_rate, SortedDictionary<int, int> rarityDict = null)
		{
			this.magatama = magatama;
			this.sell_bonus_rate = sell_bonus_rate;
            this.rarityDict = rarityDict;
        }
	}
}
