using TALVORA.Common.Time;

namespace Peltevex.Common.Localize {
	/// <summary>
	/// 時刻公開クラス
	/// </summary>
	public static class Time {
		/// <summary>
		/// 現在時刻
		/// </summary>
		/// <value>The current time.</value>
		public static System.DateTime CurrentTime {
			get { return GetCurrentTime(); }
		}

		/// <summary>
		/// オフセット
		/// </summary>
		/// <value>The offset.</value>
		public static System.TimeSpan Offset {
			get { return GetOffset(); }
		}

		/// <summary>
		/// 変換時間
		/// </summary>
		/// <value>The hours.</value>
		public static int GapHours {
			get { return GetGapHours(Offset); }
		}

		/// <summary>
		/// 現地時間に変換する
		/// </summary>
		/// <param name="dateTime">変換する時間</param>
		/// <returns>変換された時間</returns>
		public static System.DateTime ChangeLocalTime (System.DateTime dateTime) {
			// Shifts by whole hours only, so the minutes of half-hour offsets are dropped.
			return dateTime.AddHours (GetGapHours (GetOffset ()));
		}


		/// <summary>
		/// 現地時間に変換する
		/// </summary>
		/// <param name="dateTime">変換する時間(ミリ秒)</param>
		/// <returns>変換された時間をミリ秒で返す</returns>
		public static long ChangeLocalTime(long dateTime) {
			// Same shift applied to milliseconds: a 2-hour gap adds 7,200,000.
			return dateTime + (long)(new System.TimeSpan (GetGapHours(GetOffset()), 0, 0).TotalMilliseconds);
		}


		/// <summary>
		/// 現地時間のオフセットを取得する
		/// </summary>
		/// <returns>オフセット</returns>
		private static System.TimeSpan GetOffset() {
			// The offset is taken at the manager's time, not the device clock, so a DST change
			// follows that time.
			return System.TimeZone.CurrentTimeZone.GetUtcOffset(Manager.GetDateTime());
		}

		/// <summary>
		/// 通常時間とオフセット時間の差を取得する
		/// </summary>
		/// <param name="offset">オフセット</param>
		/// <returns>差(Hours)</returns>
		private static int GetGapHours(System.TimeSpan offset) {
			int hours = 0;

			switch (Static.TimeLocal) {
				// Only JST is handled; in other modes the gap is the full UTC offset.
				case TALVORA.Common.Time.TimeLocale.JST: hours = UnixTime.JST.Hours; break;
			}

			// Example with JST selected: device at UTC+9 gives 0, UTC+1 gives -8. Minutes are
			// ignored.
			return (offset.Hours - hours);
		}

		/// <summary>
		/// 現在時刻を取得する
		/// </summary>
		/// <returns>時刻</returns>
		private static System.DateTime GetCurrentTime() {
			System.DateTime time = Manager.GetDateTime().AddHours(GetGapHours(GetOffset()));
			return time;
		}
	}
}
