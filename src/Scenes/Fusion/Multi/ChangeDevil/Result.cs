/*
 * Returns the recipe id together with the uniq swapped out and the uniq chosen in its place.
 */
namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class Result
	{
		public int recipeId;
		public long from;
		public long to;
	}
}
