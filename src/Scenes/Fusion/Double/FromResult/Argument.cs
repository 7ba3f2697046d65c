/*
 * Carries the fusion manager the FromResult scene takes on entry.
 */
namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class Argument
	{
		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument ( Peltevex.Game.Fusion.Manager fmng )
		{
			fusionMng = fmng;
		}
	}
}
