/*
 * Extends the shared helper model with the dungeon and quest received as the scene argument.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Quest;


namespace Peltevex.Scenes.SpecialDungeonHelper
{
	public class Model : Peltevex.Game.Helper.Model
	{
		public Model(){}

		public SCDungeon Dungeon { get; set; }
		public SCQuestSpecialDungeon Quest { get; set; }
	}
}
