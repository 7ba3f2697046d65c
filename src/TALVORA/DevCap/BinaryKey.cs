/*
 * Holds a single public string constant, Image.
 */
namespace TALVORA.DevCap
{
	public class BinaryKey
	{
		public const string Image = "Capture";
	}
}
