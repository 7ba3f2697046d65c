/*
 * Carries the category number and optional tutorial data into the dungeon list scene; igt defaults
 * to null.
 */
using Peltevex.Http.Tutorial;

//-----------------------------------------
// 次のシーンへの渡し情報
//-----------------------------------------
namespace Peltevex.Scenes.SpecialDungeonList
{
	public class Argument
	{
		public int category; // カテゴリ
		public SCInGameTutorial igt;
		// 引数
		public Argument(int category, SCInGameTutorial igt = null)
		{
			this.category = category;
			this.igt = igt;
		}
	}
}
