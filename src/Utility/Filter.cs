/*
 * Enumerable view over an array and a match delegate: each GetEnumerator call hands both to a new
 * FilterEnumerator, so every foreach starts its own pass over the same array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peltevex.Utility
{

// 配列から特定の要素のみを抽出して列挙を行うクラス.
public struct Filter<T> : IEnumerable<T>
{
	private T[] values_;
	private FilterEnumerator<T>.Match match_;

	public Filter(T[] values, FilterEnumerator<T>.Match match)
	{
		values_ = values;
		match_ = match;
	}

	//インターフェイス(IEnumerable<T>)の実装
	public IEnumerator<T> GetEnumerator()
	{
		return new FilterEnumerator<T>(values_, match_);
	}

	//インターフェイス(IEnumerable)の実装
	IEnumerator IEnumerable.GetEnumerator()
	{
		return new FilterEnumerator<T>(values_, match_);
	}
}

}
