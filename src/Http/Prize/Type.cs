namespace Peltevex.Http.Prize
{
	/// <summary>
	/// 報酬の種類(SCPrize.type). 番号はサーバーのPRIZE_TYPE_*に合わせる.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// Values follow the server's PRIZE_TYPE numbers 1 to 18 without gaps; a new server type
		/// needs its server number here.
		/// </summary>
		Devil				= 1,	//悪魔
		Item				= 2,	//アイテム
		Soul				= 3,	//魂(CP)
		Rare_medal			= 4,	//レアメダル
		Npc					= 5,	//召喚者
		Magatama			= 6,	//マガタマ
		Magatama_soul		= 7,	//マガタマの魂
		Lot_box				= 8,	//くじ箱
		Devil_soul			= 9,	//悪魔の魂
		Devil_piece			= 10,	//悪魔のかけら
		Stamina				= 11,	//スタミナアイテム
		Rare_pvp_medal		= 12,	//レアPvPメダル
		Prize_devil			= 13,	//悪魔(個体つき)
		Event_mission_item	= 14,	//イベントアイテム
		Dress				= 15,	//衣装(アイテム扱い)
		Dress_point			= 16,	//ダンジョンスタミナ
		Skill_card			= 17,	//スキルカード
		Profile_title		= 18,	//称号
	}
}
