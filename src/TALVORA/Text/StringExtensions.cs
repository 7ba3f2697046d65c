//
//	拡張メソッド	: 文字列
//
//

namespace TALVORA.Text
{
	public static class StringExtensions
	{
		public static string GetText(this string key, params object[] args)
		{
			// Passes the key and args unchanged to Manager.GetText.
			return Manager.GetText(key, args);
		}
	}
}
