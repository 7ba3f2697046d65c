/*
 * Error type for asset bundle loading that pairs a Code naming the failed step with the usual
 * message and an optional inner exception.
 */
namespace TALVORA.Ab
{
	/// <summary>
	/// アセットバンドルの読み込みエラー
	/// </summary>
	public class Exception : System.Exception
	{
		public enum Code
		{
			/// <summary>通信エラー</summary>
			Connect,
			/// <summary>カタログのバージョン不正</summary>
			Version,
			/// <summary>カタログの形式不正</summary>
			Parse,
			/// <summary>ファイルのハッシュ不一致</summary>
			Hash,
			/// <summary>書き込みエラー</summary>
			Write,
			/// <summary>アセットバンドルとして開けない</summary>
			Load,
		}

		/// <summary>
		/// Loader retries a fetch only while this is Connect.
		/// </summary>
		public Code code;

		public Exception(Code code, string message, System.Exception inner = null)
			: base(message, inner)
		{
			this.code = code;
		}
	}
}
