namespace Peltevex.Http.Dungeon
{
	/// <summary>
	/// ダンジョンから始まる戦闘の種類.
	/// </summary>
	public enum DungeonBattleType
	{
		None	= 0,	// 通常戦闘
		Boss	= 1,	// ボス戦
		GK		= 2,	// 門番戦
		Social	= 3,	// バトルイベント
	}
}
