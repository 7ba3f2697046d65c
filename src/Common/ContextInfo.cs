using LockMenu = Peltevex.Server.Define.LockMenu;

namespace Peltevex.Common
{
	/// <summary>
	/// Context.IsLockに渡す機能ロックの番号.
	/// </summary>
	public static class ContextInfo
	{
		public static class Lock
		{
			public static class Features
			{
				public const int BATTLE_PARTY	= LockMenu.BRIEFING_EDIT;	//編成
				public const int PARTY_INDEX	= LockMenu.PARTY_MULTI;		//パーティ切替
				/// <summary>
				/// BOOST has the same lock number as LockId.AreaBoss, so both change with the gate
				/// dungeon lock.
				/// </summary>
				public const int BOOST			= LockMenu.GATE_DUNGEON;	//ダンジョンのブースト
			}
		}
	}
}
