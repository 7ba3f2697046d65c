/*
 * Carries the chosen item ID back on return.
 */
namespace Peltevex.Scenes.BattleItem
{
	// 結果
	public class Result
	{
		public int itemID;
	}
}
