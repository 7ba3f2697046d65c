/*
 * Sends an auto-play end request with the given stop reason and no response callback.
 */
namespace Peltevex.Game.AutoPlay
{
	public class Connect
	{
		/// <summary>
		/// オートプレイ終了申請.
		/// </summary>
		/// <param name="type">終了理由.</param>
		public static void RequestAutoPlayEnd( int type )
		{
			Game.Connect.Request( Http.AutoPlay.AutoPlayEndRequest.Create( type ), null );
		}
	}
}
