namespace TALVORA.Common
{
	/// <summary>
	/// ログ出力の切り替え( 型ごと )
	/// </summary>
	public class Verbose<T>
	{
		/// <summary>
		/// ログを出すか
		/// </summary>
		public static bool Enabled = false;
	}
}
