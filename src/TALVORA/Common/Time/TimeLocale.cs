namespace TALVORA.Common.Time
{
	/// <summary>
	/// 時刻取得種別
	/// </summary>
	public enum TimeLocale
	{
		/// <summary>
		/// Default is -1, outside the 0 to 2 range of the concrete locales.
		/// </summary>
		Default = -1,
		JST = 0,
		GMT = 1,
		Local = 2,
	}
}
