/*
 * Picks the largest font size between maxSize and minSize at which the Text's preferred height
 * fits its RectTransform. It runs every frame, also in the editor. A hash of the text string skips
 * the work while the text is unchanged. The settings from the last measurement stay readable
 * through Settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// Textの高さに合わせるだけのスクリプト
	/// debugの利便性のために常時チェックしています
	/// LongTextだと致命的 Textを事前に分割してください
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class TextFitHeight : MonoBehaviour
	{
		UnityEngine.UI.Text cachedText;

		UnityEngine.UI.Text CachedText
		{
			get
			{
				if (cachedText != null) { return cachedText; }
				cachedText = GetComponent<UnityEngine.UI.Text>();
				return cachedText;
			}
		}

		RectTransform cachedRect;

		RectTransform CachedRect
		{
			get
			{
				if (cachedRect != null) { return cachedRect; }
				cachedRect = GetComponent<RectTransform>();
				return cachedRect;
			}
		}

		int hash = 0;

		TextGenerationSettings settings;
		public TextGenerationSettings Settings
		{
			get
			{
				return settings;
			}
		}

		[SerializeField]
		int minSize = 10;

		[SerializeField]
		int maxSize = 20;

		public void ResizeFontToFitHeight()
		{
			// Only the string is hashed, so changing the rect size, minSize or maxSize has no
			// effect until the text itself changes.
			var newHash = CachedText.text.GetHashCode();

			// textの内容が変わった時だけ再計算する
			if (hash == newHash) return;
			hash = newHash;

			// 文字列が空だと下記は０になるので、高さは変わらない
			settings = CachedText.GetGenerationSettings(CachedRect.rect.size);
			settings.resizeTextForBestFit = false;
			settings.fontSize = maxSize;

			float height = CachedRect.rect.height;
			// Text内部で実行するGetPreferredHeightがこの様に使える
			float fontHeight = CachedText.cachedTextGeneratorForLayout.GetPreferredHeight(CachedText.text, settings) / CachedText.pixelsPerUnit;

			// For example, with maxSize 20 and minSize 10, the loop measures at 19, 18 and so on.
			// Reaching 10 exits without measuring, so text can still overflow at minSize.
			while (fontHeight > height)
			{
				settings.fontSize = Mathf.Max(settings.fontSize - 1, minSize);
				if (settings.fontSize == minSize) break;
				fontHeight = CachedText.cachedTextGeneratorForLayout.GetPreferredHeight(CachedText.text, settings) / CachedText.pixelsPerUnit;
			}

			// 変更する時だけ書き込みたい
			if (CachedText.fontSize != settings.fontSize)
				CachedText.fontSize = settings.fontSize;
		}

		void Update()
		{
			ResizeFontToFitHeight();
		}
	}
}
