namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Result.
	/// </summary>
	public class Result
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Peltevex.Scenes.Drop.Result"/> class.
		/// </summary>
		public Result()
		{
		}
	}
}
