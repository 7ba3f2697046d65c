namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// シーンのリザルト
	/// </summary>
	public class Result
	{
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Result(){}

	}
}
