/*
 * Specialises the common generic Verbose with this type as its own type argument.
 */
namespace TALVORA.Http {
	public class Verbose : TALVORA.Common.Verbose<Verbose> {
	}
}
