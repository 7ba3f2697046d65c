namespace Peltevex.Http.Item
{
	/// <summary>
	/// アイテムの効果種別(SCBD.effect_type).
	/// </summary>
	public enum ItemEffectType
	{
		/// <summary>
		/// Numbers match the server's effect_type; gaps are types the client does not name.
		/// </summary>
		Growth_Task_Item	= 6,	//育成素材
		Fusion_Item			= 7,	//合体素材
		Awake_Item			= 8,	//覚醒素材
		BattleSellMagnetite	= 17,	//売却用(マグネタイト)
		GiveMagatamaCandidateId	= 19,	//マガタマ箱(paramが箱ID)
	}
}
