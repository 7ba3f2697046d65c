/*
 * Pairs and triples whose values are set only through the constructor, since the setters are
 * private.
 */
namespace Peltevex.Utility
{
/// <summary>
/// 値の組. 生成後は変更しない.
/// </summary>
public class Tuple<T1, T2>
{
	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }

	public Tuple(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}
}

/// <summary>
/// The three-value form follows the same rule as the pair.
/// </summary>
public class Tuple<T1, T2, T3>
{
	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }
	public T3 Item3 { get; private set; }

	public Tuple(T1 item1, T2 item2, T3 item3)
	{
		Item1 = item1;
		Item2 = item2;
		Item3 = item3;
	}
}
}
