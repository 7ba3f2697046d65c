using UnityEngine;

namespace TALVORA.uGUI
{
	/// <summary>
	/// Canvasのレイヤー指定
	/// </summary>
	public enum Layer : int
	{
		  /// <summary>
		  /// None is 0 and the layers count up, so Debug is 5.
		  /// </summary>
		  None = 0
		, BG		// 背景
		, UI		// 通常のUI
		, Overlay	// 前面に描画
		, System	// できればシステム的な事以外は使用禁止で
		, Debug		// デバッグ用
	}
}
