using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TALVORA.Common
{
	/// <summary>
	/// テキスト関連のユーティリティクラス
	/// </summary>
	public static class TextUtil
	{
		/// <summary>
		/// テキストを保存
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="text">テキスト</param>
		public static bool WriteText(string path, string text)
		{
			// Encoding.UTF8 writes a byte order mark at the start of a new file; pass another
			// encoding to leave it out.
			return WriteText(path, text, Encoding.UTF8);
		}
		/// <summary>
		/// テキストを保存
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="text">テキスト</param>
		/// <param name="encoding">エンコード</param>
		public static bool WriteText(string path, string text, Encoding encoding)
		{
			try
			{
				// The false argument overwrites any existing file. Any I/O error is swallowed and
				// reported only as false.
				using (StreamWriter stream = new StreamWriter(path, false, encoding))
				{
					stream.Write(text);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// テキストを追記
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="text">テキスト</param>
		/// <param name="encoding">エンコード</param>
		public static bool AppendText(string path, string text, Encoding encoding)
		{
			try
			{
				// The true argument appends, and creates the file if it is missing. Errors give
				// false.
				using (StreamWriter stream = new StreamWriter(path, true, encoding))
				{
					stream.Write(text);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// テキストを読み込み
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="encoding">エンコード</param>
		public static string ReadText(string path, Encoding encoding)
		{
			string result = string.Empty;
			try
			{
				using (StreamReader reader = new StreamReader(path, encoding))
				{
					result = reader.ReadToEnd();
				}
			}
			catch
			{
				// A failed read and an empty file both return an empty string, so callers cannot
				// tell them apart.
				result = string.Empty;
			}
			return result;
		}
		/// <summary>
		/// 行ごとに読み込み
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="encoding">エンコード</param>
		public static string[] ReadLines(string path, Encoding encoding)
		{
			List<string> list = new List<string>();
			try
			{
				using (StreamReader reader = new StreamReader(path, encoding))
				{
					// Peek returns -1 at the end of the stream, which ends the loop.
					while (reader.Peek() > 0)
					{
						list.Add(reader.ReadLine());
					}
				}
			}
			catch
			{
				// Lines read before an error are dropped, so any failure gives an empty array.
				list.Clear();
			}
			return list.ToArray();
		}
	}
}
