namespace Peltevex.Scenes.Facility.Report {
	/// <summary>
	/// Holds no data and is passed back to the previous scene.
	/// </summary>
	public class Result {
	}
}
