namespace Peltevex.Scenes.Download
{
	/// <summary>
	/// ダウンロード画面の結果
	/// </summary>
	public class Result
	{
	}
}
