/*
 * Bundles the dungeon, story quest and area name passed into the helper selection scene.
 */
using UnityEngine;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

namespace Peltevex.Scenes.Helper
{
	public class Argument
	{
		public SCDungeon dungeon;
		public SCQuestStory quest;
		public string areaName;

		public Argument(SCDungeon dungeon, SCQuestStory quest, string areaName)
		{
			this.dungeon = dungeon;
			this.quest = quest;
			this.areaName = areaName;
		}
	}
}
