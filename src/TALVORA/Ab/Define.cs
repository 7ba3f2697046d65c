namespace TALVORA.Ab
{
	/// <summary>
	/// アセットバンドルの定義
	/// </summary>
	public static class Define
	{
		/// <summary>
		/// 言語( カタログとファイルを置くフォルダ名 )
		/// </summary>
		public enum Language
		{
			ja,
			en,
			zh_hant,
		}
	}
}
