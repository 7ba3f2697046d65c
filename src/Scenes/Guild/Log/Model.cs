using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// モデルクラス
	/// </summary>
	public class Model
	{
		/// <summary>
		/// ログリスト
		/// </summary>
		public SCLogData[] logs;

		/// <summary>
		/// ギルドID
		/// </summary>
		public int guildId;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Model(){}

	}

}
