using System;
using Resist = Peltevex.Game.Battle.Resistance;

namespace Peltevex.Game.Battle
{
	/// <summary>
	/// Stored as a byte. The six flags reach 0x20, leaving only 0x40 and 0x80 free.
	/// </summary>
	[Flags]
	/// <summary>
	/// 属性有効度
	/// </summary>
	public enum Resistance : byte
	{
		None		= 0x00
		, Weak		= 0x01	// 弱点
		, Strong	= 0x02	// 得意
		, Void  	= 0x04	// 無効
		, Repel		= 0x08	// 反転
		, Drain		= 0x10	// 吸収
		, Max		= 0x20	// 一番高い有効度 十万超え 
	}
}
