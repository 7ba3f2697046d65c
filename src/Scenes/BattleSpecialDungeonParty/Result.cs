/*
 * Holds the helper that Scene hands back when this screen returns.
 */
using Peltevex.Http.Party;

namespace Peltevex.Scenes.BattleSpecialDungeonParty
{
	public class Result
	{
		public SCHelper helper = null;

		/// <summary>コンストラクタ.</summary>
		public Result()
        {
        }
	}
}
