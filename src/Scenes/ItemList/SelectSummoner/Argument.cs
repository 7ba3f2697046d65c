/*
 * Carries summoners, an item count and the item list focus index into summoner selection.
 */
using Peltevex.Http.Summoner;
namespace Peltevex.Scenes.ItemList.SelectSummoner
{
	public class Argument
	{
        public SCSummoner[] summoners;
		public int item_num;
		public int list_idx;  //item_listでのフォーカス位置
		public Argument(SCSummoner[] summoners, int item_num, int list_idx)
		{
            this.summoners = summoners;
			this.item_num = item_num;
			this.list_idx = list_idx;
        }
	}
}
