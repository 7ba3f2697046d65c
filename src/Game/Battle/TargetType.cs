namespace Peltevex.Game.Battle
{
	/// <summary>
	/// 対象種別定義
	/// </summary>
	public static class TargetType
	{
		/// <summary>
		/// Enemy targets are 0 to 2, own side 3 to 5 and self 6. 0 is a real target, not an unset
		/// value.
		/// </summary>
		public const byte EnemySingle = 0;		// 敵単体
		public const byte EnemyAll = 1;			// 敵全体
		public const byte EnemyRandom = 2;		// 敵ランダム
		public const byte PartSingle = 3;		// 味方単体
		public const byte PartAll = 4;			// 味方全体
		public const byte PartRandom = 5;		// 味方ランダム
		public const byte OwnSingle = 6;		// 自分
	}
}
