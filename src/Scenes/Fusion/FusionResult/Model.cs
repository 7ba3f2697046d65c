/*
 * Extends the devil model with the fusion manager and the multi and review flags.
 */
namespace Peltevex.Scenes.Fusion.FusionResult
{
	public class Model : Peltevex.Scenes.Devil.Model
	{
		public Peltevex.Game.Fusion.Manager FusionManager { get; set; }
		public bool IsMulti { get; set; }
		public bool IsReview { get; set; }
	}
}
