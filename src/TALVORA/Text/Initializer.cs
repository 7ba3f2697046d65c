/*
 * On Start, resets the text Manager, reinitializes it with the custom tags joined by "|", loads
 * the optional JSON asset, then destroys its own object.
 */
using UnityEngine;

namespace TALVORA.Text
{
	/// <summary>
	/// スクリプトで管理するテキストの初期化を担う。
	/// </summary>
	public class Initializer : MonoBehaviour
	{
		[SerializeField]
		private TextAsset initialText = null;

		// カスタムタグを第２引数で指定可能

		[SerializeField]
		private string[] customTag = null;


		private void Start()
		{
			Manager.Terminate();
			Manager.Initialize(string.Join("|", customTag));	// 必ず初期化

			// 初期テキストが指定されていれば設定します。
			if (initialText)
			{
				Manager.SetJson(initialText.text);
			}
			Destroy(gameObject);	// 自身も不要なので削除
		}
	}
}
