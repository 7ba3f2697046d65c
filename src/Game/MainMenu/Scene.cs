namespace Peltevex.Game.MainMenu
{
	/// <summary>
	/// シーン定義
	/// </summary>
	public enum Scene
	{
		  /// <summary>
		  /// None is 0 and Summoner is 14. Inserting a screen earlier renumbers every screen after
		  /// it.
		  /// </summary>
		  None			// 不明
		, Home			// Home
		, Facility		// 施設
		, Party			// パーティ
		, Gacha			// ガチャ
		, Map			// ワールドマップ
		, Story			// ストーリー
		, Menu			// メニュー
		, Shop			// ショップ
		, Guild			// ギルド
		, Item			// アイテム
		, Buildup		// 強化
		, Fusion		// 合成
		, Devil			// ライブラリ [武将一覧]ボタンであり、実際の画面は悪魔情報の画面です

		, Summoner		// 召喚士検索

	}
}
