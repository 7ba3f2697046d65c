/*
 * Gives the scene namespace its own Verbose type, which Manager.Awake enables.
 */
using TALVORA.Common;

namespace TALVORA.Scene
{
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{

	}
}
