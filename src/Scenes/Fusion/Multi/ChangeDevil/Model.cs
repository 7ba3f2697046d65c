/*
 * Holds the fusion manager and a devil returned from the detail screen until the control applies
 * it.
 */
using Peltevex.Game.Fusion;
using Http = Peltevex.Http;

namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class Model
	{
		public Http.Devil.SCDevil updateDevil;
		public Peltevex.Game.Fusion.Manager FusionManager{ get; set; }
	}
}
