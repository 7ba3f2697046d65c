/*
 * Decides whether a PvP response code means the player must go to the map, and performs that scene
 * change.
 */
namespace Peltevex.Game.Pvp {
	/// <summary>PVP用のユーティリティ</summary>
	public class Utility {
		/// <summary>PvP期間終了エラーならマップに遷移する</summary>
		public static bool IsTransToMap(int res, bool trans = true) {

			bool isTrans = false;

			// Only these two codes count. With trans false, the caller gets the answer without a
			// scene change.
			if (res == 32008 || res == 32004) {
				isTrans = true;
			}

			if(trans && isTrans){
				TransToMap();
			}

			return isTrans;
		}

		/// <summary>マップへの遷移する </summary>
		public static void TransToMap() {
			var attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);
			Sys.Scene.Manager.Change("Map", attr, null);
		}
	}
}
