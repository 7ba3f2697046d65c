/*
 * Dialog model that also keeps the dungeon; Initialize copies the standard dialog fields from the
 * argument, then the dungeon.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map.Open {
	public class Model : Dialog.Model {
		public Http.Map.SCDungeon dungeon;

		public void Initialize( Argument arg ) {
			Initialize( arg.title, arg.msg, arg.size, arg.closed, arg.enableBack, arg.buttons );
			dungeon = arg.dungeon;
		}
	}
}
