using Peltevex.Http.Devil;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.Guild {
	/// <summary>
	/// Guild scene result
	/// </summary>
	public class Result {
	}
}
