/*
 * SetTextRaw first clears the icons of the previous string and runs the shared color replacement.
 * It then swaps each icon tag for one ideographic space and creates one child RawImage per tag, in
 * text order and named after the tag. These images are not hit-tested and are not positioned here;
 * onCreateRawImage receives each one with its name.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 文字の間に画像を置ける Text
	///   &lt;icon=名前&gt; の所を全角の空白にし、その名前の RawImage を子に作って
	///   TextManager.onCreateRawImage に渡す( 画像の読み込みはそちらで )。
	/// </summary>
	public class TextWithRawImage : UnityEngine.UI.Text
	{
		private const string ICON_SPACE = "\u3000";

		/// <summary>
		/// These images are children of this object and are destroyed by Clear.
		/// </summary>
		private List<RawImage> rawImages = new List<RawImage>();

		/// <summary>
		/// テキスト( TALVORA.Text.Manager のキー )を設定
		/// </summary>
		public void SetText(string key, params string[] args)
		{
			SetTextRaw(TALVORA.Text.Manager.GetText(key, args));
		}

		/// <summary>
		/// 文字列をそのまま設定
		/// </summary>
		public void SetTextRaw(string raw)
		{
			// Clearing first keeps repeated calls from piling up children.
			Clear();
			string src = TextManager.ReplaceColor(raw);
			List<string> names = new List<string>();
			text = TextManager.IconTag.Replace(src, (Match m) =>
			{
				names.Add(m.Groups[1].Value);
				return ICON_SPACE;
			});

			foreach (var name in names)
			{
				// A name that appears twice gets two separate objects.
				GameObject go = new GameObject(name);
				go.transform.SetParent(transform, false);
				RawImage rimg = go.AddComponent<RawImage>();
				rimg.raycastTarget = false;
				rawImages.Add(rimg);
				if (TextManager.onCreateRawImage != null)
				{
					TextManager.onCreateRawImage(this, rimg, name);
				}
			}
		}

		/// <summary>
		/// 文字と画像を消す
		/// </summary>
		public void Clear()
		{
			foreach (var rimg in rawImages)
			{
				if (rimg != null)
				{
					Destroy(rimg.gameObject);
				}
			}
			rawImages.Clear();
			text = string.Empty;
		}
	}
}
