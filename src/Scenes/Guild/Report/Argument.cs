using Peltevex.Common.Scene;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Report {
	/// <summary>
	/// Carries the report list and guild ID into the Report scene.
	/// </summary>
	public class Argument {
		/// <summary>
		/// Guild reports.
		/// </summary>
		public SCReportData[] reports;
		/// <summary>
		/// Guild identifier.
		/// </summary>
		public int guildId;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="reports">ギルド報告リスト</param>
		/// <param name="guildId">ギルド ID</param>
		public Argument(SCReportData[] reports, int guildId) {
			// View.Setup reads the reports' Length, so this array must not be null.
			this.reports = reports;
			this.guildId = guildId;
		}
	}
}
