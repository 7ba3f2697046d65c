namespace TALVORA.CRI.Sound.SE
{
	/// <summary>
	/// 詳細ログ用クラス
	/// </summary>
	///
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
	}
}
