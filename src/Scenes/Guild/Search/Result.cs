/*
 * Empty result that OnNextScene passes back when the search scene leaves.
 */
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Search
{
	public class Result
	{}
}
