/*
 * Devil list model that also carries the fusion manager, whose chart the view shows.
 */
using Peltevex.Game.DevilList;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class Model : Game.DevilList.Model
	{
		public Game.Fusion.Manager FusionManager
		{
			get; set;
		}
	}
}
