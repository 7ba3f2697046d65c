namespace Peltevex.Http.Magatama
{
	/// <summary>
	/// マガタマ効果の種類(SCMagatamaEffect.type).
	/// </summary>
	public enum Effect
	{
		ATK				= 1,	//攻撃
		/// <summary>
		/// ModelDevil sums MAG both for magic skill damage and for restoration.
		/// </summary>
		MAG				= 2,	//魔力
		DEF				= 3,	//防御
		HIT				= 4,	//命中
		AVD				= 5,	//回避
		Inflate			= 6,	//HP
		EXP				= 7,	//経験値(%)
		MAG_UP			= 8,	//MP(%)
		COUNT_WEAK		= 9,	//弱点(%)
		COUNT_NUETRAL	= 10,	//等倍(%)
		COUNT_RESIST	= 11,	//耐性(%)
		COUNT_REFLACT	= 12,	//反射(%)
		COUNT_ABSORB	= 13,	//吸収(%)
		SEAL_SUCCEED	= 14,	//封印成功(%)
		FATE_SUCCEED	= 15,	//運命成功(%)
		ENEMY_ATK		= 16,	//敵攻撃(%)
		ENEMY_MAG		= 17,	//敵魔力(%)
		ENEMY_DEF		= 18,	//敵防御(%)
		SP_HEAVY_DMG	= 19,	//特殊(数値なし)
		PT_SPEED		= 20,	//行動順の補正(サーバーのMAGATAMA_EFFECT_ORDER_CHANGE)
		MP_RETURN		= 21,	//スキル使用後のMP還元
		/// <summary>
		/// BARRIER is read only from set effects, through getSummationBarrier.
		/// </summary>
		BARRIER			= 22,	//戦闘開始時のバリア
	}
}
