/*
 * Carries the chosen result devil id and the fusion manager into the SelectResult scene.
 */
namespace Peltevex.Scenes.Fusion.Double.FromResult.SelectResult
{
	public class Argument
	{
		public int resultDevil;
		public Peltevex.Game.Fusion.Manager fusionMng;
		
		public Argument ( int _resultDevil, Peltevex.Game.Fusion.Manager fmng )
		{
			resultDevil = _resultDevil;
			fusionMng = fmng;
		}
	}
}
