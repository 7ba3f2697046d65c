using UnityEngine;

namespace TALVORA.Common.NativePlugin
{
	/// <summary>
	/// レビュー促し
	/// </summary>
	public class Review
	{
		/// <summary>
		/// UnityのゲームオブジェクトName
		/// </summary>
		private static string gameObjectName;

		/// <summary>
		/// リスナー取得関数名
		/// </summary>
		private static string callbackFunctionName;

		/// <summary>
		/// Android側のリスナー用関数名
		/// </summary>
		/// <param name="gameObject">Game object.</param>
		/// <param name="functionName">Functionname.</param>
		public static void Init(string gameObject,string functionName)
		{
			gameObjectName = gameObject;
			callbackFunctionName = functionName;
			AndroidJavaObject plugin = new AndroidJavaObject("com.dorbetor.lanvania.talvora.common.Review");
			plugin.CallStatic("init", gameObjectName, callbackFunctionName);
		}

		/// <summary>
		/// レビューダイアログの開始
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="message">メッセージ</param>
		/// <param name="reviewButtonText">レビューボタンのテキスト</param>
		/// <param name="cancelButtonText">キャンセルボタンのテキスト</param>
		/// <param name="reviewURL">レビュー用URL</param>
		public static void Open(string title, string message, string reviewButtonText, string cancelButtonText, string reviewURL) 
		{
			AndroidJavaObject plugin = new AndroidJavaObject("com.dorbetor.lanvania.talvora.common.Review");
			plugin.CallStatic("createDialog", title, message, reviewButtonText, cancelButtonText, reviewURL);
		}
	}
}
