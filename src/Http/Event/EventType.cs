namespace Peltevex.Http.Event
{
	/// <summary>
	/// イベントの種類(SCBD.event_type).
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// Values are the server's event_type numbers and must not be renumbered.
		/// </summary>
		ApHalf				= 1,	//AP消費半減
		STORY_MISSION		= 2,	//ストーリーミッション
		Reddot_btn			= 3,	//ボタンに赤丸
		HomeButton_beat		= 4,	//ホームボタン(撃破)
		HomeButton_combo	= 5,	//ホームボタン(コンボ)
		HomeButton_runcount	= 6,	//ホームボタン(周回)
		ShopButton_login	= 7,	//ショップボタン(ログイン)
		EriDaikin			= 8,	//特価
	}
}
