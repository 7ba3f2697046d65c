/*
 * Declares a Performance singleton through Common.Singleton, with no members beyond an empty
 * constructor.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Performance : Common.Singleton<Performance>
	{
		public Performance()
		{
		}
	}
}
