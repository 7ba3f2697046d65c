namespace Peltevex.Utility
{
/// <summary>
/// 昇順に並んだ配列の二分探索.
/// </summary>
public static class Search
{
	/// <summary>
	/// keyに一致する要素の添字を返す. 見つからなければ-1.
	/// </summary>
	public static int binarySearchIndex<T, K>(T[] array, K key, System.Func<T, K, int> compare)
	{
		if (null == array)
		{
			return -1;
		}
		// compare(element, key) must follow the order the array was sorted in: negative when the
		// element comes before the key.
		int low = 0;
		int high = array.Length - 1;
		while (low <= high)
		{
			int middle = low + ((high - low) >> 1);
			int result = compare(array[middle], key);
			if (0 == result)
			{
				return middle;
			}
			if (result < 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// keyに一致する要素を返す. 見つからなければdefault(null).
	/// </summary>
	public static T binarySearch<T, K>(T[] array, K key, System.Func<T, K, int> compare)
	{
		int index = binarySearchIndex(array, key, compare);
		return index < 0 ? default(T) : array[index];
	}
}
}
