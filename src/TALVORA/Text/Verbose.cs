/*
 * Text-module Verbose type, passing itself as the generic base's type argument.
 */
namespace TALVORA.Text
{
	public class Verbose : TALVORA.Common.Verbose<Verbose>
	{
	}
}
