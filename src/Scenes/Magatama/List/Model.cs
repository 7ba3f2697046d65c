namespace Peltevex.Scenes.Magatama.List
{
	// 魔石一覧画面のデータ
	public class Model : Peltevex.Scenes.Magatama.Model
	{
	}
}
