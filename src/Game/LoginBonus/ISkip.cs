namespace Peltevex.Game.LoginBonus
{
/// <summary>
/// 処理中断
/// </summary>
	public interface ISkip 
	{
		/// <summary>
		/// Getters only; the implementer decides when either flag turns true.
		/// </summary>
		bool IsSkip { get; }				// 表示所作中断
		bool IsShortSkip { get; }			// 表示演出短縮
	}
}
