namespace Peltevex.Game.Battle
{
	/// <summary>
	/// バトルタイプ定義
	/// </summary>
	public static class Type
	{
		/// <summary>
		/// Battle types, dungeon battle kinds and dungeon tutorial kinds all reuse 0 to 3. A byte
		/// means nothing until you know which group it belongs to.
		/// </summary>
		public const byte Quest = 0;		// クエスト
		public const byte Dungeon = 1;		// ダンジョン
		public const byte Pvp = 2;			// PVP
		public const byte Tutorial = 3;		// チュートリアル

		/// <summary>
		/// Dungeonバトル種別
		/// </summary>
		public const byte DungeonButtleNormal = 0;			// 通常
		/// <summary>
		/// Shares 1 with Dungeon above; only the group tells them apart.
		/// </summary>
		public const byte DungeonButtleFloorBoss = 1; 		// フロアボス
		public const byte DungeonButtleGateKeeper = 2; 		// ゲートキーパー
		public const byte DungeonButtleSocial = 3; 			// ソーシャル
			
		/// <summary>
		/// Dungeonチュートリアルバトル種別
		/// </summary>
		public const byte DungeonTutorialNone = 0;			// なし
		/// <summary>
		/// Shares 1 with Dungeon and DungeonButtleFloorBoss.
		/// </summary>
		public const byte DungeonTutorial1 = 1; 			// ダンジョンチュート1
		public const byte DungeonTutorial2 = 2;				// ダンジョンチュート2
		public const byte DungeonTutorial3 = 3;				// ダンジョンチュート3
	}
}
