/*
 * Carries the magatama to show, whether the sell choice appears, and which toggle starts on.
 */
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.MagatamaSimple
{
	public class Argument
	{
		public SCMagatama mgtm;
		public bool isSell;
		public bool isDefaultSell;
		public Argument(SCMagatama mgtm, bool isSell = false, bool isDefaultSell = false)
		{
			this.mgtm = mgtm;
			this.isSell = isSell;
			this.isDefaultSell = isDefaultSell;
		}
	}
}
