/*
 * Carries the area, dungeon, moon, stage index, floor and optional tutorial state into the
 * BattleDungeonParty scene.
 */
using Peltevex.Http.Dungeon;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Notification;

namespace Peltevex.Scenes.BattleDungeonParty
{
	/**
	引数クラス
	*/
	public class Argument
	{
		public int									areaID;
		public SCDungeon							dungeon;
		public SCMoon								moon;
		public int									stage_idx;
		public int									floor;
		public SCInGameTutorial						igt;
		/// <summary>
		/// Not set by the constructor, so it stays null until it is assigned.
		/// </summary>
		public SCNotification[]						notification_list;

		public Argument(int areaID, SCDungeon dungeon, SCMoon moon, int stage_idx, int floor, SCInGameTutorial igt = null)
		{
			this.areaID				= areaID;
			this.dungeon			= dungeon;
			this.moon				= moon;
			this.stage_idx			= stage_idx;
			this.floor				= floor;
			this.igt				= igt;
		}
	}
}
