using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.Dungeon
{
	/// <summary>
	/// Argument.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// ダンジョン(ブロック)ID頭.
		/// </summary>
		public int mainSummoner;
		/// <summary>
		/// ダンジョン(ブロック)ID下.
		/// </summary>
		public int subSummoner;
		/// <summary>
		/// ダンジョン(ブロック)index頭.
		/// </summary>
		public int mainIdx;
		/// <summary>
		/// ダンジョン(ブロック)index下.
		/// </summary>
		public int subIdx;
		/// <summary>
		/// 現在のダンジョン.
		/// </summary>
		public int dungeon;
		/// <summary>
		/// 現在のフロア.
		/// </summary>
		public int floor;
		/// <summary>
		/// 階層移動方向.
		/// </summary>
		public int floor_change_type;
		/// <summary>
		/// フロア情報.
		/// </summary>
		public SCFloorContext floorCtx;

		public enum BattleResult : int {
			None = 0,	// 戦闘の果てにここに来ていない
			Win,		// 戦闘に勝利
			Lose,		// 戦闘に敗北
		}
		public Argument.BattleResult battleResult = BattleResult.None;	// 戦闘の結果
		// 戻って再表示
		public bool is_restart = false;
		// 戦闘から戻ってきた
		public bool fromBattle = false;

		public int dungeonBattleType = (int)Http.Dungeon.DungeonBattleType.None;
		// 各DUNGEON_BATTLE_TYPEごとSocialBattleInfo
		public Peltevex.Http.Dungeon.SCSocialBattleInfo socialBattleInfo = null;

		// マガタマドロップしたかどうか.
		public bool isMagatamaDrop;

		// デビル会話中かどうか.
		public bool isDevilTalk;

		// 更新する歩数
		public int updateStepNum;

		/// <summary>
		/// 気合溜のキャンセル状態.
		/// </summary>
		public bool isBoost;

		/// <summary>
		/// The update_step_num default is applied only when the value is positive; zero or less
		/// keeps 5.
		/// </summary>
		public Argument(int mainSummoner, int subSummoner, int mainIdx, int subIdx, int dungeon, int floor, int floor_change_type, bool is_restart, int update_step_num = 5, bool is_boost = false)
		{
			this.mainSummoner = mainSummoner;
			this.subSummoner = subSummoner;
			this.mainIdx = mainIdx;
			this.subIdx = subIdx;
			this.dungeon = dungeon;
			this.floor = floor;
			this.floor_change_type = floor_change_type;
			// The battle fields are reset, because this constructor is for entering a floor rather
			// than returning from battle.
			this.battleResult = BattleResult.None;
			this.is_restart = is_restart;
			this.fromBattle = false;
			this.dungeonBattleType = (int)Http.Dungeon.DungeonBattleType.None;
			// Set to 5 first so a zero or negative update_step_num falls back to it.
			this.updateStepNum = 5;
			this.isBoost = is_boost;
			if (update_step_num > 0) {
				this.updateStepNum = update_step_num;
			}
		}

		/// <summary>
		/// SetDrop.
		/// </summary>
		public void SetDrop(bool isMagatamaDrop, bool isDevilTalk)
		{
			this.isMagatamaDrop = isMagatamaDrop;
			this.isDevilTalk = isDevilTalk;
		}
	}
}
