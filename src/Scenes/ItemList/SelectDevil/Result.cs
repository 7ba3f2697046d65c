/*
 * Returns the item list's focus position to the item list scene.
 */
namespace Peltevex.Scenes.ItemList.SelectDevil
{
	public class Result
	{
		public Result() { }

        //悪魔召還で選択した選択位置(item_list->悪魔タブ)
        public int list_focus;
	}
}
