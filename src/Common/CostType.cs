namespace Peltevex.Common
{
	/// <summary>
	/// コスト種別
	/// </summary>
	public static class CostType
	{
		/// <summary>
		/// Values start at 1, so 0 matches no listed cost type.
		/// </summary>
		public const byte MP = 1;	// MP減少
		public const byte HP = 2;	// HP減少
		public const byte MP_PER = 3;	// MPパーセント減少（現在HPの割合）
		public const byte HP_PER = 4;	// HPパーセント減少（現在HPの割合）
	}
}
