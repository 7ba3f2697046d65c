namespace Peltevex.Game.Devil
{
	/// <summary>
	/// パッシブスキルのその他効果の種類(SCPassive.other[].type). サーバーのPASSIVE_SKILL_OTHER_*と同じ番号.
	/// </summary>
	public enum PassiveType
	{
		Permanent = Peltevex.Server.Define.Game.PASSIVE_SKILL_OTHER_ALIVE_PASSIVE,	// 常駐パッシブ
	}
}
