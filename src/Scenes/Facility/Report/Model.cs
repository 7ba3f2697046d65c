/*
 * Holds the report data and the "don't show" flag that control and view share.
 */
namespace Peltevex.Scenes.Facility.Report {
	public class Model {
        public Http.Facility.SCReport report;
        public bool isNotShow;
	}
}
