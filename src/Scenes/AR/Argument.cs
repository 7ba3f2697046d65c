/*
 * Holds a single SCDevil, set by the constructor in a public field.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.AR
{
	public class Argument
	{
		public SCDevil devil;
		public Argument(SCDevil devil)
		{
			this.devil = devil;
		}
	}
}
