/*
 * Carries one long uniq value into the Awaken scene.
 */
using UnityEngine;

namespace Peltevex.Scenes.Awaken
{
	public class Argument
	{
		public long uniq;

		public Argument(long uniq)
		{
			this.uniq = uniq;
		}
	}
}
