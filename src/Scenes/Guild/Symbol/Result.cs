/*
 * Holds the chosen devil id. Control stores it just before leaving after a successful set.
 */
using Peltevex.Sys.Scene;
namespace Peltevex.Scenes.Guild.Symbol
{
	public class Result
	{
		public int id;
	}
}
