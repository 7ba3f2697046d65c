namespace Peltevex.Scenes.Facility {
	/// <summary>
	/// Holds no data.
	/// </summary>
	public class Result {
	}
}
