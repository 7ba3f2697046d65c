using System;

namespace TALVORA.Common.Time
{
	/// <summary>
	/// サーバー時間に合わせた時刻の管理
	/// </summary>
	public static class Manager
	{
		// サーバー時間 - 端末時間( ミリ秒 )
		private static long offset = 0;

		/// <summary>
		/// 現在時刻( UNIX時間 ミリ秒 ) サーバーの応答があればサーバー時間に合わせる
		/// </summary>
		public static long clientTime
		{
			get { return UnixTime.ConvertUnixTime(DateTime.UtcNow) + offset; }
		}

		/// <summary>
		/// サーバーの応答時刻を登録
		/// </summary>
		/// <param name="serverTime">サーバー時間( ミリ秒 )</param>
		/// <param name="latency">応答にかかった秒数</param>
		public static void AddResponseTime(long serverTime, float latency)
		{
			offset = serverTime + (long)(latency * 1000f) - UnixTime.ConvertUnixTime(DateTime.UtcNow);
		}

		/// <summary>
		/// 現在時刻の日時
		/// </summary>
		public static DateTime GetDateTime()
		{
			return UnixTime.ConvertDateTime(clientTime);
		}
	}
}
