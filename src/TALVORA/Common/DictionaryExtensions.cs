//
//	拡張メソッド	: 辞書
//
//

using System;
using System.Collections.Generic;


namespace TALVORA.Common
{
	public static class DictionaryExtensions
	{
		public static TValue GetSafely<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue defaultValue = default(TValue))
		{
			// A null key or a missing key gives the default instead of throwing.
			TValue value;
			if(key == null || !self.TryGetValue(key, out value))
			{
				return defaultValue;
			}
			return value;
		}
	}
}
