namespace Peltevex.Scenes.Park
{

	/// <summary>
	/// パーク結果
	/// </summary>
	public class Result
	{
	}
}
