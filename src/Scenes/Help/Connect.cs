/*
 * Declares an empty class with no members in the help scene namespace.
 */
using UnityEngine;

namespace Peltevex.Scenes.Help
{
	public class Connect
	{
	}
}
