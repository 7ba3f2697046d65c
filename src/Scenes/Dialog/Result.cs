/*
 * Carries the closing button index back; it stays -1 until set.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dialog
{
	public class Result
	{
		public int buttonClickedIndex = -1;
	}
}
