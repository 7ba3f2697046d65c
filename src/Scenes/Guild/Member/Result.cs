namespace Peltevex.Scenes.Guild.Member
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
