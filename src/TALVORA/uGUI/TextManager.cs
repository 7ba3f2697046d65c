/*
 * Holds the tables that Initialize sets and Terminate empties; ReplaceColor reads the color table.
 * SetTextRaw passes TextWithRawImage targets to their own SetTextRaw. Every other Text gets the
 * color-replaced string with its icon tags stripped. IconTag and ReplaceColor are internal so
 * TextWithRawImage does the same rewriting.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// UIの Text に文字列を入れる
	///   &lt;color=名前&gt; は Initialize で登録した色に置き換える。
	///   &lt;icon=名前&gt; は TextWithRawImage なら画像( RawImage )になり、それ以外では消える。
	/// </summary>
	public static class TextManager
	{
		[Serializable]
		public class Color
		{
			public string name;
			public UnityEngine.Color color = UnityEngine.Color.white;
		}

		/// <summary>
		/// TextWithRawImage がアイコンの RawImage を作った時に呼ぶ( テクスチャの設定はここで )
		/// </summary>
		public static Action<TextWithRawImage, RawImage, string> onCreateRawImage = null;

		internal static readonly Regex IconTag = new Regex("<icon=([^>]*)>");
		/// <summary>
		/// The '#' is excluded, so tags already in hex, such as &lt;color=#FF0000&gt;, are not
		/// matched.
		/// </summary>
		private static readonly Regex ColorTag = new Regex("<color=([^>#]*)>");

		private static Icon[] icons = new Icon[0];
		private static Color[] colors = new Color[0];

		public static void Initialize(Icon[] iconArray, Color[] colorArray)
		{
			// Null tables become empty arrays, so the loops never see null.
			icons = iconArray != null ? iconArray : new Icon[0];
			colors = colorArray != null ? colorArray : new Color[0];
		}

		public static void Terminate()
		{
			icons = new Icon[0];
			colors = new Color[0];
		}

		/// <summary>
		/// テキスト( TALVORA.Text.Manager のキー )を設定
		/// </summary>
		public static void SetText(UnityEngine.UI.Text text, string key, params string[] args)
		{
			SetTextRaw(text, TALVORA.Text.Manager.GetText(key, args));
		}

		/// <summary>
		/// 文字列をそのまま設定
		/// </summary>
		public static void SetTextRaw(UnityEngine.UI.Text text, string raw)
		{
			if (text == null)
			{
				return;
			}
			// The type check sends icon handling to the component that can show images.
			TextWithRawImage withImage = text as TextWithRawImage;
			if (withImage != null)
			{
				withImage.SetTextRaw(raw);
				return;
			}
			// Colors are replaced first, and then icon tags are removed.
			text.text = IconTag.Replace(ReplaceColor(raw), string.Empty);
		}

		/// <summary>
		/// 登録した色の名前を色の値にする
		/// </summary>
		internal static string ReplaceColor(string raw)
		{
			if (string.IsNullOrEmpty(raw))
			{
				return string.Empty;
			}
			return ColorTag.Replace(raw, m =>
			{
				foreach (var c in colors)
				{
					// Names are compared exactly and the first match wins. The default white gives
					// <color=#FFFFFFFF>.
					if (c != null && c.name == m.Groups[1].Value)
					{
						Color32 c32 = c.color;
						return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", c32.r, c32.g, c32.b, c32.a);
					}
				}
				// An unregistered name leaves the tag as written.
				return m.Value;
			});
		}
	}
}
