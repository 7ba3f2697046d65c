/*
 * Passes the recipe id, the uniq of the devil being replaced and the fusion manager into the
 * change-devil scene.
 */
namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class Argument
	{
		public int recipeId;
		public long uniq;
		public Peltevex.Game.Fusion.Manager fusionMng;
		public Argument(int _recipeId, long _uniq, Peltevex.Game.Fusion.Manager fmng)
		{
			recipeId = _recipeId;
			uniq = _uniq;
			fusionMng = fmng;
		}
	}
}
