/*
 * Plain battle mode that adds nothing to the base class; PVP and Secret build on it.
 */
using TALVORA.Common;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Flow;
using Peltevex.Scenes.Dungeon;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.BattleMode
{
	public class Normal : Base
	{
		////////////////////
		// public method ///
		public Normal(Control control) : base(control) { }
	}
}
