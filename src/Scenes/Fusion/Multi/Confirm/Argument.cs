/*
 * Carries the chosen recipe and the fusion manager into the multi fusion confirm screen. The
 * constructor leaves b, uniqA, uniqB and resultDevil at their defaults.
 */
namespace Peltevex.Scenes.Fusion.Multi.Confirm
{
	public class Argument
	{
		public Game.Fusion.Manager.Recipe recipe;
		public int b;
		public long uniqA;
		public long uniqB;
		public int resultDevil;

		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument(Game.Fusion.Manager.Recipe _recipe, Peltevex.Game.Fusion.Manager fmng)
		{
			recipe = _recipe;
			fusionMng = fmng;
		}
	}
}
