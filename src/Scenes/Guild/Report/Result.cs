using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Report {
	/// <summary>
	/// Guild scene result.
	/// </summary>
	public class Result {
		/// <summary>
		/// Has no data. Receiving this type tells the guild scene that the reports have been
		/// viewed.
		/// </summary>
		public Result() {
		}
	}
}
