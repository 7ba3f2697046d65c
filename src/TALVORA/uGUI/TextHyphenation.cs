/*
 * The Text setter stores the raw string and writes a converted copy to the Text component. In that
 * copy, each ASCII space directly before a character from NOT_LINE_HEAD becomes U+00A0, so no
 * ordinary space is left at that spot. The getter returns the unconverted string.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 行頭に来てはいけない文字( 句読点・閉じ括弧など )を前の文字と離さずに Text に入れる
	/// </summary>
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class TextHyphenation : MonoBehaviour
	{
		// 行頭禁則の文字
		private const string NOT_LINE_HEAD = "、。，．・：；？！ー～）」』】〕〉》’”,.:;?!)]}";
		// 改行しない空白
		private const char NO_BREAK = '\u00A0';

		private UnityEngine.UI.Text txtComp;
		private string text = string.Empty;

		public UnityEngine.UI.Text TxtComp
		{
			get
			{
				if (txtComp == null)
				{
					txtComp = GetComponent<UnityEngine.UI.Text>();
				}
				return txtComp;
			}
		}

		/// <summary>
		/// 表示する文字列
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				// Null is stored as empty, so Hyphenate never sees null.
				text = value != null ? value : string.Empty;
				TxtComp.text = Hyphenate(text);
			}
		}

		/// <summary>
		/// 禁則文字の前の空白を改行しない空白にする
		/// </summary>
		private static string Hyphenate(string src)
		{
			char[] chars = src.ToCharArray();
			// The loop starts at 1 because the first character has nothing before it. Only the one
			// space right before a forbidden character changes: in "a  。" the first space stays.
			for (int i = 1; i < chars.Length; i++)
			{
				if (chars[i - 1] == ' ' && NOT_LINE_HEAD.IndexOf(chars[i]) >= 0)
				{
					chars[i - 1] = NO_BREAK;
				}
			}
			return new string(chars);
		}
	}
}
