using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// コネクションクラス
	/// </summary>
	public class Connect
	{
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Connect() {}

		/// <summary>
		/// ウォッチリクエスト
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static void RequestWatch(int id)
		{
			// The watch request is sent with no callback, so its response is not handled here.
			Game.Guild.Connect.Request(GuildLogWatchRequest.Create(id), null, false, false, true);
		}

	}

}
