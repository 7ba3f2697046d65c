/*
 * Carries the fusion manager into the multi fusion scene.
 */
namespace Peltevex.Scenes.Fusion.Multi
{
	public class Argument
	{
		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument(Peltevex.Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;
		}
	}
}
