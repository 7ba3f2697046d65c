/*
 * Empty argument type in the Pvp scene namespace; it holds no data.
 */
using UnityEngine;

namespace Peltevex.Scenes.Pvp {
	public class Argument {
		
		public Argument() {
		}
	}
}
