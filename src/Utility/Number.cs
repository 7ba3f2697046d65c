namespace Peltevex.Utility
{
/// <summary>
/// 数値に関わるそれっぽい関数／定数郡.
/// </summary>
public static class Number
{
	/// <summary>
	/// 1より小さい数を整数にするための倍率.
	/// </summary>
	public const int Inflate = 100;

	/// <summary>
	/// 百分率.
	/// </summary>
	public const int Centum = 100;

	/// <summary>
	/// 万分率.
	/// </summary>
	public const int Cardinals = 10000;

	/// <summary>
	/// 浮動小数点の誤差対策用の定数.
	/// </summary>
	public const float Epsilon = 0.001f;

	/// <summary>
	/// 百分率を算出する.
	/// </summary>
	public static int percent(int x, int max)
	{
		// Integer division truncates, so percent(1, 3) is 33. A max of 0 throws
		// DivideByZeroException, and a large x overflows int before the divide.
		return x * 100 / max;
	}

	/// <summary>
	/// 万分率を算出する.
	/// </summary>
	public static int perdecemmille(int x, int max)
	{
		// perdecemmille(1, 3) is 3333. An x above 214748 overflows int before the divide.
		return x * Cardinals / max;
	}

	/// <summary>
	/// float型から切り捨てで整数を取得する.
	/// </summary>
	public static int truncate(float x)
	{
		// The cast truncates toward zero, so -1.7 gives -1.
		return (int)x;
	}

	/// <summary>
	/// float型から四捨五入の整数を取得する.
	/// </summary>
	public static int roundUp(float x)
	{
		// Adds 0.5 and then truncates: 2.5 gives 3, but -2.5 gives -2, so negatives round toward
		// zero.
		return (int)(x + 0.5f);
	}

	/// <summary>
	/// 百分率から倍率を取得する.
	/// </summary>
	public static float percentToRatio(float x)
	{
		return x/100.0f;
	}

	/// <summary>
	/// 最上位ビットを取得する.
	/// @see http://wiki.linuxdeck.com/index.php?%E6%9C%80%E4%B8%8A%E4%BD%8D%E3%83%93%E3%83%83%E3%83%88%E3%82%92%E8%A8%88%E7%AE%97%E3%81%99%E3%82%8B
	/// </summary>
	public static int mostSignificantBit(int x)
	{
		// Returns the 1-based position of the highest set bit, and 0 for x = 0: 1 gives 1, 8 gives
		// 4, 0x100 gives 9. A negative x gives 32. It narrows by 16, 8 and 4 bits, then scans the
		// last nibble.
		var log = 0;

		if ((x & 0xFFFF0000) != 0)
		{
			log += 16;
			x >>= 16;
		}
		if ((x & 0x0000FF00) != 0)
		{
			log += 8;
			x >>= 8;
		}
		if ((x & 0x000000F0) != 0)
		{
			log += 4;
			x >>= 4;
		}

		var mask = 8;
		for(var i = 3; 0 <= i; --i)
		{
			if ((mask & x) != 0)
				return log + i + 1;
			mask >>= 1;
		}
		return log;
	}
}


}
