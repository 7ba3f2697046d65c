/*
 * Sent back on leaving: party index and passed-through argument.
 */
using UnityEngine;

namespace Peltevex.Scenes.Devil {
	public class Result {
		public int partyIndex;
        public System.Object arg;
	}
}
