/*
 * Declares an empty Result class with no members.
 */
namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			public class Result
			{
			}
		}
	}
}
