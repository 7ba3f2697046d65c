/*
 * Symbol scene model built on the DevilList model. It adds the guild id and tutorial data.
 */
using Peltevex.Http.Tutorial;
using IgtUtility = Peltevex.Game.Tutorial.Utility;

namespace Peltevex.Scenes.Guild.Symbol
{
	public class Model : Peltevex.Game.Guild.DevilList.Model
	{
		public int id;

		// チュートリアルデータ
		public SCInGameTutorial igt;

		public void Initialize(int current, int[] list, SCInGameTutorial igt, Game.Guild.DevilList.Model.Sort defaultSort = Game.Guild.DevilList.Model.Sort.Grade, Game.Guild.DevilList.Model.Order defaultOrder = Game.Guild.DevilList.Model.Order.Descend)
		{
			// チュートリアルデータ
			this.igt = igt;

			// The identifier is set, and during tutorial 602 the sort filter is cleared, before
			// the base Initialize runs.
			SetIdentifier("Symbol");

			// チュートリアル上においてはソートフィルタリセット
			if(IgtUtility.IsPlay(igt, 602))
			{
				ClearSortFilter();
			}

			// Calls the base four-argument overload. Sort defaults to Grade, descending, unless
			// other values are given.
			Initialize(current, list, defaultSort, defaultOrder);
		}
	}
}
