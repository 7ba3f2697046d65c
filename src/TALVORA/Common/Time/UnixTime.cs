using System;

namespace TALVORA.Common.Time
{
	/// <summary>
	/// UNIX時間( ミリ秒 )と日時の変換
	/// </summary>
	public static class UnixTime
	{
		/// <summary>
		/// 日本時間の時差
		/// </summary>
		public static readonly TimeSpan JST = new TimeSpan(9, 0, 0);

		/// <summary>
		/// TimeLocale.Default の時に使う種別
		/// </summary>
		public static TimeLocale defaultLocale = TimeLocale.Local;

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// UNIX時間( ミリ秒 )を指定の地域の日時にする
		/// </summary>
		public static DateTime ConvertDateTime(long unixTimeMilliseconds, TimeLocale locale = TimeLocale.Default)
		{
			if (locale == TimeLocale.Default)
			{
				locale = defaultLocale;
			}

			DateTime utc = EPOCH.AddMilliseconds(unixTimeMilliseconds);
			switch (locale)
			{
			case TimeLocale.JST:
				return new DateTime((utc + JST).Ticks, DateTimeKind.Unspecified);
			case TimeLocale.GMT:
				return utc;
			}
			return utc.ToLocalTime();
		}

		/// <summary>
		/// 日時をUNIX時間( ミリ秒 )にする
		/// </summary>
		internal static long ConvertUnixTime(DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - EPOCH).TotalMilliseconds;
		}
	}
}
