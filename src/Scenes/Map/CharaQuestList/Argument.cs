/*
 * Passes the dungeon whose character stages are listed, together with the shared Map argument that
 * is carried on to QuestList.
 */
using Peltevex.Http.Map;
using Peltevex.Http.Quest;
using Peltevex.Scenes.Map.QuestList;

namespace Peltevex.Scenes.Map.CharaQuestList
{
	public class Argument
	{
		public SCDungeon dungeon;
		public Scenes.Map.Argument argArea;

		public Argument(SCDungeon dungeon, Scenes.Map.Argument argArea)
		{
			this.dungeon = dungeon;
			this.argArea = argArea;
		}
	}
}
