/*
 * Holds the fusion manager and a devil update waiting to be applied to the view.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class Model
	{
		public Game.Fusion.Manager FusionManager
		{
			get; set;
		}

		public SCDevil updateDevil;
	}
}
