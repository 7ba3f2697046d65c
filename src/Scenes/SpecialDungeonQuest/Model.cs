/*
 * Holds the category, dungeon and pending tutorial data for the quest scene. Quests reads straight
 * from the current dungeon.
 */
using UnityEngine;
using Peltevex.Http.Map;
using Peltevex.Http.SpecialDungeon;
using SCDungeon = Peltevex.Http.SpecialDungeon.SCDungeon;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeonQuest
{
	public class Model
	{
		SCCategory			category;
		SCDungeon			dungeon;

		public int SdCategory{ get; set; }
		public SCInGameTutorial tutorial_data;

		public int DungeonID
		{
			get;set;
		}

		public SCCategory	Category
		{
			get{ return category; }
		}
		public SCDungeon	Dungeon
		{
			get{ return dungeon; }
		}
		public SCQuestSpecialDungeon[] Quests
		{
			get{ return dungeon.quests; }
		}

		public void Initialize( SCCategory category, SCDungeon dungeon, SCInGameTutorial tutorial_data = null )
		{
			this.category	= category;
			this.dungeon	= dungeon;
			// Tutorial data is set only when none is pending, so a later Initialize cannot replace
			// it.
			if ( this.tutorial_data == null ) this.tutorial_data = tutorial_data;
		}
	}
}
