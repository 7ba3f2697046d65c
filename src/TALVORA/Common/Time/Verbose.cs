using TALVORA.Common.Time;

namespace TALVORA.Common.Time
{
	/// <summary>
	/// 実行時のパフォーマンスを簡易的に計測するクラス( シングルトン )
	/// </summary>
	public class Verbose: TALVORA.Common.Verbose<Verbose>
	{
	}
}
