namespace TALVORA.Common
{
	/// <summary>
	/// デバッグメッセージ
	/// </summary>
	public static class DebugMessage
	{
		/// <summary>
		/// エラー出力
		/// </summary>
		public static void Error(string message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
