/*
 * Extends the devil list model with tutorial state. Initialize sets the "Avator" identifier and
 * clears any saved sort filter while IsPlay reports 603, so the tutorial sees the list in its
 * default order. It then runs the base initialization with the given sort and order defaults.
 */
using Peltevex.Game.Guild;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Model : Peltevex.Game.Guild.DevilList.Model
	{
		public SCInGameTutorial igt;

		public void Initialize(int current, int[] list, SCInGameTutorial igt, Peltevex.Game.Guild.DevilList.Model.Sort defaultSort = Peltevex.Game.Guild.DevilList.Model.Sort.Grade, Peltevex.Game.Guild.DevilList.Model.Order defaultOrder = Peltevex.Game.Guild.DevilList.Model.Order.Descend)
		{
			this.igt = igt;
			SetIdentifier("Avator");
			if(Peltevex.Game.Tutorial.Utility.IsPlay(igt, 603) == true)
			{
				ClearSortFilter();
			}
			Initialize(current, list, defaultSort, defaultOrder);

		}
	}
}
