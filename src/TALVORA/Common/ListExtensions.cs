//
//	拡張メソッド	: リスト
//
//

using System;
using System.Collections.Generic;


namespace TALVORA.Common
{
	public static class ListExtensions
	{
		/// <summary>
		/// Returns false and leaves the list unchanged when value is null or already present
		/// according to Contains; otherwise it appends value and returns true.
		/// </summary>
		public static bool AddSafely<TValue>(this IList<TValue> self, TValue value)
		{
			if(value == null || self.Contains(value))
			{
				return false;
			}
			
			self.Add(value);
			return true;
		}
		
		public static void AddRangeSafely<TValue>(this IList<TValue> self, IEnumerable<TValue> collection)
		{
			if(collection == null)
			{
				return;
			}
			
			// A null collection does nothing, and an item repeated inside the collection is added
			// once because each item goes through AddSafely.
			foreach(TValue value in collection)
			{
				AddSafely(self, value);
			}
		}
	}
}
