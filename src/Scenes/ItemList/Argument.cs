/*
 * Carries the ID of the last used item into the ItemList scene.
 */
namespace Peltevex.Scenes.ItemList
{
	public class Argument
	{
		/// <summary>前回使用したアイテムのID</summary>
		public int	last_use_item_id = 0;
		/// <summary>前回使用したアイテムのIDX</summary>
		public int	last_use_item_idx = 0;

		public Argument(int last_use_item_id)
		{
			this.last_use_item_id = last_use_item_id;
		}
	}
}
