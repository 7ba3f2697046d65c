namespace Peltevex.Http.Item
{
	/// <summary>
	/// スタミナアイテムの回復先(SCBDStamina.recover_type).
	/// </summary>
	public enum StaminaRecoverType
	{
		/// <summary>
		/// Zero is a real target here, so an unset recover_type reads as AP.
		/// </summary>
		ActionPower	= 0,	//AP
		PvPPower	= 1,	//PP
		DungeonWalk	= 2,	//ダンジョン歩数
	}
}
