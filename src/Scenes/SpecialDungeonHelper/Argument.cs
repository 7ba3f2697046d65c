/*
 * Carries the chosen dungeon and quest into the helper selection scene; the constructor leaves igt
 * null unless it is assigned afterwards.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;

//-----------------------------------------
// 次のシーンへの渡し情報
//-----------------------------------------

namespace Peltevex.Scenes.SpecialDungeonHelper
{
	public class Argument
	{
		public SCDungeon dungeon;
		public SCQuestSpecialDungeon quest;
		public SCInGameTutorial igt;

		public Argument(Peltevex.Http.SpecialDungeon.SCDungeon dungeon, Peltevex.Http.Quest.SCQuestSpecialDungeon quest)
		{
			this.dungeon = dungeon;
			this.quest = quest;
		}
	}
}
