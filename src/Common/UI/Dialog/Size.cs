/*
 * Dialog display sizes; None is -1, so S starts at 0.
 */
namespace Peltevex.Common.UI.Dialog
{
	/// <summary>
	/// ダイアログの大きさを描画してどうしても調整できない場合に使用する特殊な表示サイズ
	/// ダイアログの生成を担当するスクリプトの判断で調整したい時に使用する型定義です
	/// </summary>
	public enum Size
	{
		None = -1
		, S
		, M
		, L
		, Auto
	}
}
