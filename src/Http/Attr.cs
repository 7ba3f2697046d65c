namespace Peltevex.Http
{
	/// <summary>
	/// スキル属性. Game.Attributeと同じビットで持つ. REMVEが立っていればアイコンを出さない.
	/// </summary>
	public enum Attr
	{
		NONE	= Peltevex.Game.Attribute.None,
		PHY		= Peltevex.Game.Attribute.Phy,	//物理
		FIRE	= Peltevex.Game.Attribute.Fire,	//火炎
		ICE		= Peltevex.Game.Attribute.Ice,	//氷結
		ELEC	= Peltevex.Game.Attribute.Elec,	//電撃
		FORCE	= Peltevex.Game.Attribute.Force,	//衝撃
		LIGHT	= Peltevex.Game.Attribute.Light,	//破魔
		DARK	= Peltevex.Game.Attribute.Dark,	//呪殺
		/// <summary>
		/// Tested as a flag next to the attribute bits, so it must not equal any Game.Attribute
		/// value.
		/// </summary>
		REMVE	= 512,					//表示しない
	}
}
