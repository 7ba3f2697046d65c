/*
 * Holds the fusion manager and a devil returned from the detail screen.
 */
namespace Peltevex.Scenes.Fusion.Multi.Confirm
{
	public class Model
	{
		public Http.Devil.SCDevil updateDevil;
		public Peltevex.Game.Fusion.Manager FusionManager { get; set; }
	}
}
