/*
 * Returns the enum value after src in the order Enum.GetValues gives, wrapping from the last back
 * to the first, and throws ArgumentException for any struct that isn't an enum.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.AR
{
	public static class ARTutorialStateExt
	{
		public static T Next<T> (this T src) where T : struct
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException (string.Format ("Argumnent {0} is not an Enum", typeof (T).FullName));
			}

			var arr = (T[])Enum.GetValues (src.GetType ());
			var j = Array.IndexOf<T> (arr, src) + 1;

			return (arr.Length == j) ? arr[0] : arr[j];
		}
	}
}
