namespace Peltevex.Game.Event
{
/// <summary>
/// 共通定義
/// </summary>
	public static class Const
	{
		/// <summary>
		/// Only -1 marks an invalid id here; 0 is not this marker.
		/// </summary>
		public const int InvalidId = -1;
	}
}
