using System;

namespace Peltevex.Scenes.Dungeon.UI.HealDialog {
	/// <summary>
	/// The heal cost and the callback that receives the pressed button.
	/// </summary>
	public class Model {
		public Http.Prize.SCPrize item;
		public Action<int> closed;
	}
}
