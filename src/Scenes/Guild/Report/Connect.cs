using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Report {
	/// <summary>
	/// Connect.
	/// </summary>
	public class Connect {
		/// <summary>
		/// Request. Read.
		/// </summary>
		public static void RequestWatch(int id) {
			// Marks the reports as read. The request passes no callback, so its response is not
			// handled here.
			Peltevex.Game.Guild.Connect.Request(GuildReportWatchRequest.Create(id), null, false, false, true);
		}
	}
}
