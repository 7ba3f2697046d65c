/*
 * Holds the inputs for the special dungeon party scene. The constructor sets dungeon, quest, area
 * name and helper, while the tutorial, grade and race limits, notifications and talk flag are
 * plain fields assigned afterwards.
 */
namespace Peltevex.Scenes.BattleSpecialDungeonParty
{
	public class Argument
	{
		public Http.SpecialDungeon.SCDungeon dungeon;
		public Http.Quest.SCQuestSpecialDungeon quest;
		public string areaName;
		public Http.Party.SCHelper helper;
		public Http.Tutorial.SCInGameTutorial igt;
		public int limit_grade;
		public int[] limit_races;
		public Http.Notification.SCNotification[] notification_list;
		public bool is_talk;

		public Argument(Http.SpecialDungeon.SCDungeon dungeon, Http.Quest.SCQuestSpecialDungeon quest, string areaName, Http.Party.SCHelper helper)
		{
			this.dungeon = dungeon;
			this.quest = quest;
			this.areaName = areaName;
			this.helper = helper;
		}
	}

}
