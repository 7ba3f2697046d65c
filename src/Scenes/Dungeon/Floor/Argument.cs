/*
 * Holds the data passed into the floor-select scene: the dungeon, floor numbers, summoner choices,
 * and an UpdateInfo snapshot that Control sends with a suspend request.
 */
using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class Argument
	{
		public SCDungeon dungeon;
		public int currFloor;
		public int nowFloor;

		public int mainSummoner;
		public int subSummoner;
		/// <summary>
		/// The constructor does not set mainIdx or subIdx, so they stay 0 unless assigned
		/// afterwards; Control forwards both to the Dungeon scene.
		/// </summary>
		public int mainIdx;
		public int subIdx;

		public int dungeonId;
		public UpdateInfo up_info;
		public bool isPartyAllDead = false;
		public int updateStepNum;

		public Argument(SCDungeon dungeon, int currFloor, int nowFloor, int mainSummoner, int subSummoner, int dungeonId, UpdateInfo up_info, bool isPartyAllDead, int updateStepNum)
		{
			this.dungeon = dungeon;
			this.currFloor = currFloor;
			this.nowFloor = nowFloor;
			this.mainSummoner = mainSummoner;
			this.subSummoner = subSummoner;
			this.dungeonId = dungeonId;
			this.up_info = up_info;
			this.isPartyAllDead = isPartyAllDead;
			this.updateStepNum = updateStepNum;
		}

		public struct UpdateInfo
		{
			public int floor;				// 階層
			public int map_pos;				// 現在のマッププレイヤーの座標
			public int map_dir;				// 現在のマッププレイヤーの向き
			public int dp;					// 現在のダンジョンポイント
			public int[] steps;				// 直前までの歩数
			public int main_summoner;		// 選んだサモナーのMainID
		}
	}
}
