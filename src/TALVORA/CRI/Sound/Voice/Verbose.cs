namespace TALVORA.CRI.Sound.Voice
{
	/// <summary>
	/// 詳細ログ用クラス
	/// </summary>
	///
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
	}
}
