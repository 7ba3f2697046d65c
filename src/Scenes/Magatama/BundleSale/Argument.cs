using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.BundleSale
{
	/// <summary>
	/// Data passed into the bundle sale screen: every gem of the selected part.
	/// </summary>
	public class Argument
	{
		public SCMagatama[] mgtms;

		public int sell_bonus_rate;

		public Argument(SCMagatama[] mgtms, int sell_bonus_rate)
		{
			this.mgtms = mgtms;
			this.sell_bonus_rate = sell_bonus_rate;
		}
	}
}
