using LockMenu = Peltevex.Server.Define.LockMenu;

namespace Peltevex.Common
{
	/// <summary>
	/// 画面側で使う定義値.
	/// </summary>
	public static class Define
	{
		/// <summary>
		/// 状態(良い状態・悪い状態)のID. Scenes.Battle.Const.CONDITIONと同じ番号.
		/// </summary>
		public enum State
		{
			POISON					= 1,	// 毒
			BIND					= 2,	// 拘束
			CHARM					= 3,	// 魅了
			CLOSE					= 4,	// 封技
			CURSE					= 5,	// 呪い
			INFIRMITY				= 6,	// 衰弱
			REFLECTION				= 8,	// 物理反射
			REFLECTION_MAGIC		= 9,	// 魔法反射
			AVOID_DEATH				= 10,	// 食いしばり
			POWER					= 11,	// チャージ
			MAGIC					= 12,	// コンセントレイト
			CRITICAL				= 13,	// クリティカル
			BARRIER					= 14,	// バリア
			KOUGI					= 15,	// リディア
			REFLECTION_UNIVERSAL	= 16,	// 万能反射
		}

		/// <summary>
		/// 状態付与パッシブの対象(state.target).
		/// </summary>
		public enum StatePsvTarget
		{
			SELT			= 0,	// 自分
			MEMBER			= 1,	// 配下の誰か
			ASSIST			= 2,	// アシスト
			SINGLE			= 3,	// 単体
			MEMBER_ALL		= 4,	// 配下全員
			TARGET			= 5,	// 対象
			OWN_ENEMY		= 6,	// 自分の敵
			LEADER			= 7,	// リーダー
			TARGET_ALL		= 8,	// 対象全体
			TARGET_SINGLE	= 9,	// 対象単体
		}

		/// <summary>
		/// 機能ロックの番号(Context.IsLock).
		/// </summary>
		public static class AppFunction
		{
			public const int ReportDialog = LockMenu.FACILITY_REPORT;	// 施設レポート
		}
	}
}
