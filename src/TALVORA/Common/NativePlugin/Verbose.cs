namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// ログ出力
	/// </summary>
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public Verbose()
		{
		}
	}
}
