/*
 * Holds the fusion focus options set by the constructor, plus an offer field that callers set
 * separately.
 */
using Peltevex.Http.Offer;

namespace Peltevex.Scenes.Fusion
{
	public class Argument
	{
		public SCOffer offer;

		public bool focus_two;
		public int focus_multi;

		public Argument(bool focus_two, int focus_multi)
		{
			this.focus_two = focus_two;
			this.focus_multi = focus_multi;
		}
	}
}
