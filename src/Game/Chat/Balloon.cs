/*
 * Forwards the end of a balloon's out animation to on_out_anim.
 */
using UnityEngine;

namespace Peltevex.Game.Chat
{
	public class Balloon : MonoBehaviour
	{
		public System.Action on_out_anim;

		public void OnOnt()
		{
			if (on_out_anim != null)
			{
				on_out_anim();
			}
		}
	}
}
