namespace Peltevex.Game
{
	/// <summary>
	/// 属性定義.
	/// </summary>
	public static class Attribute
	{
		public const int None	= 0;	//無し.
		public const int Phy	= 1;	//物理.
		public const int Fire	= 2;	//火炎.
		public const int Ice	= 4;	//氷結.
		public const int Elec	= 8;	//電撃.
		public const int Force	= 16;	//念動.
		public const int Light	= 32;	//光.
		public const int Dark	= 64;	//闇.
		public const int All	= 128;	//万能.
		public const int Heal	= 256;	//回復.
		/// <summary>
		/// Max is an upper bound for flag values, not the number of attributes.
		/// </summary>
		public const int Max	= 1024;	//最大. 属性数ではない.

		/// <summary>
		/// フラグに変換.
		/// </summary>
		/// <returns>The flag.</returns>
		public static int toFlag(int x) { return 1<<(x-1); }
	}
}
