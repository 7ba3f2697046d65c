/*
 * Dialog result extended with the dungeon whose dialog was closed.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map.Open {
	public class Result : Dialog.Result {
		public Http.Map.SCDungeon dungeon;
	}
}
