/*
 * Extends the shared helper model with the dungeon, quest and area name forwarded to the party
 * scene on selection.
 */
using UnityEngine;
using Peltevex.Http.Map;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;
using Peltevex.Game.Helper;

namespace Peltevex.Scenes.Helper
{
	public class Model : Game.Helper.Model
	{
		public SCDungeon Dungeon { get; set; }
		public SCQuestStory Quest { get; set; }
		public string AreaName { get; set; }
			
	}
}
