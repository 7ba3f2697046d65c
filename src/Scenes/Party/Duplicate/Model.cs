/*
 * Argument carries the devil list into the scene; Model keeps it for the view.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Party.Duplicate
{
	public class Argument
	{
		public SCDevil[] devils;

		public Argument(SCDevil[] devils)
		{
			this.devils = devils;
		}
	}

	public class Model
	{
		public SCDevil[] devils;
	}
}
