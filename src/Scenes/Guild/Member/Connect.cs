using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Member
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
			// The member watch request is sent with no callback, like the log watch.
			Game.Guild.Connect.Request(GuildMemberWatchRequest.Create(id), null, false, false, true);
		}

	}

}
