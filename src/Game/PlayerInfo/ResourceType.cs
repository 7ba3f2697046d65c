namespace Peltevex.Game.PlayerInfo
{
	/// <summary>
	/// リソース種別
	/// </summary>
	public enum ResourceType
	{
		  /// <summary>
		  /// PvP is 0 and the members count up, so Ticket is 8 and None is 13. None is last, not 0.
		  /// </summary>
		  PvP	= 0
		, AP			// アクション / 冒険
		, DP			// ディフェンス / 駐屯
		, CP			// クエスト / 突撃
		, Gold			// 魔貨ゴールド
		, Mag			// MagEX
		, Reward		// 栄光マグネタイト
		, Fame			// 番付ポイント
		, Ticket		// チケット :スタミナ回復アイテムなどバリエーションが増えてきたため追加

		, ApRecover		// AP回復種別用(Apは追加するリソース量の目標値が回復時間で決まるため)
		, PpRecover		// PP回復種別用
		, DpRecover		// DP回復種別用

		, Free			// 課金限定
		, None			// 無し
	}
}
