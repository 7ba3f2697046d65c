using Peltevex.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Report {
	public class Model {
		/// <summary>
		/// Guild reports.
		/// </summary>
		public SCReportData[] reports;
		/// <summary>
		/// Guild identifier.
		/// </summary>
		public int guildId;
	}
}
