/*
 * Carries the data that opens the quest scene. The quest scene's ReceiveArgument turns a null
 * dungeon into a refetch, and a dungeonID of 0 makes that refetch pick the first dungeon.
 */
using Peltevex.Http.Tutorial;
using Peltevex.Http.SpecialDungeon;

namespace Peltevex.Scenes.SpecialDungeonQuest
{
	public class Argument
	{
		public	SCCategory			category;
		public	SCDungeon			dungeon;
		public	string				areaName;
		public	int					sdCategory;
		public	int					dungeonID;

		public SCInGameTutorial igt;

		/// <summary>
		/// sdCategory, dungeonID and igt are optional and default to 0, 0 and null.
		/// </summary>
		public Argument( SCCategory category,SCDungeon dungeon,string areaName,int sdCategory=0,int dungeonID=0, SCInGameTutorial igt = null )
		{
			this.category	= category;
			this.dungeon	= dungeon;
			this.areaName	= areaName;
			this.sdCategory = sdCategory;
			this.dungeonID = dungeonID;
			this.igt = igt;
		}
	}
}
