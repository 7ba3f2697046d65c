/*
 * Declares a Verbose type through Common.Verbose, with no members of its own.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Verbose : Common.Verbose<Verbose>
	{
		public Verbose()
		{
		}
	}
}
