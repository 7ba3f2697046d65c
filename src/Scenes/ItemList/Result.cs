/*
 * Empty result that the item list scene passes to Manager.Back when it leaves.
 */
namespace Peltevex.Scenes.ItemList
{
	public class Result
	{
    }
}
