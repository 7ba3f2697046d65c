/*
 * Gives Utility its own Enabled switch through a distinct generic argument.
 */
namespace Peltevex.Utility
{
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
	}
}
