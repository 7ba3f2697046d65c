namespace Peltevex.Scenes.ReadBack
{
	/// <summary>
	/// リザルト情報.
	/// </summary>
	public class Result
	{
		/// <summary>
		/// Carries no data; it is only passed back when the scene returns.
		/// </summary>
		public Result()
		{
		}
	}
}
