using LockMenu = Peltevex.Server.Define.LockMenu;

namespace Peltevex.Common
{
	/// <summary>
	/// Context.IsLockに渡す機能ロックの番号.
	/// </summary>
	public static class LockId
	{
		public const int PvP			= LockMenu.PVP;						//PvP
		/// <summary>
		/// Same lock number as ContextInfo.Lock.Features.BOOST, so changing one lock affects both.
		/// </summary>
		public const int AreaBoss		= LockMenu.GATE_DUNGEON;			//ゲートダンジョン
		public const int FacilityBattle	= LockMenu.SPECIAL_DUNGEON_AWAKEN;	//覚醒ダンジョン
		public const int FacilityAwake	= LockMenu.FACILITY_BUILDUP_AWAKEN;	//覚醒
		public const int Guild			= LockMenu.GUILD;					//ギルド
	}
}
