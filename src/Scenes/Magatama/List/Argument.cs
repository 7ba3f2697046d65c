namespace Peltevex.Scenes.Magatama.List
{
	// 魔石一覧画面の引数
	public class Argument
	{
	}
}
