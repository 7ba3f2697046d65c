/*
 * Touch-specific Verbose type built on the generic common Verbose base.
 */
using System.Runtime.CompilerServices;

namespace TALVORA.Touch
{
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
	}
}
