namespace Peltevex.Game.Chat
{
	/// <summary>
	/// 共通ブロック
	/// </summary>
	public enum Scene
	{
		  /// <summary>
		  /// Explicit numbers keep each value fixed if members are reordered.
		  /// </summary>
		  Normal = 0
		, Battle = 1				// バトル中
		, Talk = 2					// アドベンチャー
		, GateDungeon = 3			// ゲートダンジョン
	}
}
