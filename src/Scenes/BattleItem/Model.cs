/*
 * Holds the items the battle item scene lists.
 */
namespace Peltevex.Scenes.BattleItem
{
	// データ
	public class Model
	{
		public Peltevex.Common.Item[] battleItems;
	}
}
