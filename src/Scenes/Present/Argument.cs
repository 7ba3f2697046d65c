/*
 * Carries the present list into the Present scene. The constructor stores the array as given.
 */
using Peltevex.Http.Present;

namespace Peltevex.Scenes.Present
{
	public class Argument
	{
		public Argument(SCPresent[] presents)
		{
			this.presents = presents;
		}

		/// <summary>
		/// プレゼントリスト
		/// </summary>
		public SCPresent[] presents { get; set; }
	}
}
