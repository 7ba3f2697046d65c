/*
 * Carries the help page path handed to the help scene.
 */
using UnityEngine;

namespace Peltevex.Scenes.Help
{
	public class Argument
	{
		public string url = "";

		public Argument(string url)
		{
			this.url = url;
		}
	}
}
