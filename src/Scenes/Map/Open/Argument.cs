/*
 * Carries a dungeon alongside the standard dialog arguments for the dungeon-opened dialog, passing
 * no title and Size.None to the base.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.Map.Open {
	public class Argument : Dialog.Argument {
		public Http.Map.SCDungeon dungeon;

		public Argument( Http.Map.SCDungeon dungeon, string msg, Action<int> closed, params Common.UI.Dialog.Button[] buttons ) : base( null, msg, Common.UI.Dialog.Size.None, closed, buttons ) {
			this.dungeon = dungeon;
		}
	}
}
