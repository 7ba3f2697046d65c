/*
 * get() empties one static builder and returns it, so a second get() wipes any text still being
 * built.
 */
using System.Text;

namespace Peltevex.Utility
{
/// <summary>
/// 使い回しのStringBuilder. get()のたびに中身が空になるので、結果はすぐToStringする.
/// </summary>
public static class SharedStringBuilder
{
	private static readonly StringBuilder builder_ = new StringBuilder(256);

	public static StringBuilder get()
	{
		builder_.Length = 0;
		return builder_;
	}
}
}
