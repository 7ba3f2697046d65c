/*
 * Carries the fusion manager into the chart scene.
 */
namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class Argument
	{
		public Game.Fusion.Manager fusionMng;

		public Argument(Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;
		}
	}
}
