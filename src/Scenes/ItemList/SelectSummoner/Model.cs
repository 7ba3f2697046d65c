/*
 * Summoner list model extended with the item count passed to the use confirmation dialog.
 */
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.ItemList.SelectSummoner {
	public class Model : SummonerList.Model  {
		public int item_num = 0;
	}
}
