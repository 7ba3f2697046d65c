/*
 * Empty result handed back to the previous scene when the shop closes.
 */
namespace Peltevex.Scenes.Daily.Shop
{
	public class Result
	{
    }
}
