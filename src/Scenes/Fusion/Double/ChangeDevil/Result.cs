/*
 * Returned to the previous scene: from is the replaced devil's uniq and to is the chosen one.
 */
namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class Result
	{
		public int itemId;

		public int devilId;

		public long from;

		public long to;

		public int recipeId;
	}
}
