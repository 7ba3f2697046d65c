/*
 * Blend outcome handed back to the previous scene: the resulting items and the macca.
 */
using UnityEngine;

namespace Peltevex.Scenes.Blend.Confirm{
	public class Result {
		public Peltevex.Http.Item.SCItem[] list;
		public int	macca;
	}
}
