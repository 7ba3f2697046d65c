/*
 * Argument type for the special offer scene; it holds no data.
 */
using TALVORA.Scene;

namespace Peltevex.Scenes.SpecialOffer
{
	public class Argument
	{
		public Argument()
		{
		}
	}
}
