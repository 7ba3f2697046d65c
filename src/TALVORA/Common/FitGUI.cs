/*
 * Thin wrappers over GUILayout that give controls fixed widths and heights measured against a base
 * screen size. Initialize replaces the base size, which defaults to 640 by 1136, and width is
 * derived from it.
 */
using UnityEngine;

namespace TALVORA.Common
{
	/// <summary>
	/// 基準の画面サイズで組んだ GUILayout を実際の画面に合わせて並べる
	/// </summary>
	public static class FitGUI
	{
		/// <summary>
		/// Taken off the base width for full-width labels: with the default 640 this leaves 620.
		/// </summary>
		private const float MARGIN = 20f;

		private static int baseWidth = 640;
		private static int baseHeight = 1136;

		/// <summary>
		/// 基準の画面の幅
		/// </summary>
		public static float orgWidth { get { return baseWidth; } }

		/// <summary>
		/// 基準の画面の高さ
		/// </summary>
		public static float orgHeight { get { return baseHeight; } }

		/// <summary>
		/// 項目に使える幅( 基準の幅から余白を除いたもの )
		/// </summary>
		public static float width { get { return baseWidth - MARGIN; } }

		/// <summary>
		/// 初期化( 文字の大きさは GUI の既定のまま )
		/// </summary>
		public static void Initialize(int screenWidth, int screenHeight, int baseFontSize, int baseFontSizeSmall, int baseFontSizeLarge)
		{
			baseWidth = screenWidth;
			baseHeight = screenHeight;
		}

		/// <summary>
		/// Returns true on the frame the button is clicked, as GUILayout.Button does.
		/// </summary>
		public static bool Button(string text, float w, float h)
		{
			return GUILayout.Button(text, GUILayout.Width(w), GUILayout.Height(h));
		}

		public static void Label(string text)
		{
			// Uses width, so the label follows the base width given to Initialize minus the
			// margin.
			GUILayout.Label(text, GUILayout.Width(width));
		}

		public static void Label(string text, float w)
		{
			GUILayout.Label(text, GUILayout.Width(w));
		}

		public static void Label(string text, float w, float h)
		{
			GUILayout.Label(text, GUILayout.Width(w), GUILayout.Height(h));
		}

		public static string TextField(string text, float w, int maxLength)
		{
			return GUILayout.TextField(text, maxLength, GUILayout.Width(w));
		}

		public static float HorizontalSlider(float value, float min, float max)
		{
			return GUILayout.HorizontalSlider(value, min, max);
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			return GUILayout.SelectionGrid(selected, texts, xCount);
		}

		public static bool Toggle(bool value, string text, float w, float h)
		{
			return GUILayout.Toggle(value, text, GUILayout.Width(w), GUILayout.Height(h));
		}
	}
}
