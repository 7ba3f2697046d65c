/*
 * Carries the report data passed in when the report scene opens.
 */
namespace Peltevex.Scenes.Facility.Report {
	public class Argument {
		public Http.Facility.SCReport report;

		public Argument(Http.Facility.SCReport report) {
			this.report = report;
		}
	}
}
