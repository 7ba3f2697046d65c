/*
 * Carries the list index, copied from the incoming argument, back to the previous scene on every
 * return path.
 */
namespace Peltevex.Scenes.ItemList.SelectSummoner {
	public class Result {

		public int list_idx = 0;

	}
}
